// Stand-in for the Kinematic Character Controller asset's example camera: it turns its planar
// direction by the look input, stays behind the followed transform and looks along that direction.
using System.Collections.Generic;
using UnityEngine;

namespace KinematicCharacterController.Examples
{
    public class ExampleCharacterCamera : MonoBehaviour
    {
        public Vector3 PlanarDirection = Vector3.forward;
        public bool RotateWithPhysicsMover;
        public List<Collider> IgnoredColliders = new List<Collider>();

        [SerializeField] private float _distance = 6f;
        [SerializeField] private float _height = 3f;
        [SerializeField] private float _degreesPerLookUnit = 1f;

        private Transform _followTransform;

        public Transform Transform => transform;

        public void SetFollowTransform(Transform t) => _followTransform = t;

        public void UpdateWithInput(float deltaTime, float zoomInput, Vector3 rotationInput)
        {
            PlanarDirection = Quaternion.Euler(0f, rotationInput.x * _degreesPerLookUnit, 0f) * PlanarDirection;
            if (_followTransform == null) return;
            transform.rotation = Quaternion.LookRotation(PlanarDirection, Vector3.up);
            transform.position = _followTransform.position - PlanarDirection * _distance + Vector3.up * _height;
        }
    }
}
