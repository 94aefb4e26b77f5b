// Stand-in for the Kinematic Character Controller asset's motor and physics mover: while enabled
// the motor moves its transform by BaseVelocity each frame, with the ground at y = 0. No moving
// platforms, so AttachedRigidbody is always null.
using UnityEngine;

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor : MonoBehaviour
    {
        public Vector3 BaseVelocity;

        public Vector3 CharacterUp => transform.up;
        public Rigidbody AttachedRigidbody => null;
        internal bool IsGrounded => transform.position.y <= 0.001f;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        private void Update()
        {
            Vector3 position = transform.position + BaseVelocity * Time.deltaTime;
            position.y = Mathf.Max(0f, position.y);
            transform.position = position;
        }
    }

    public class PhysicsMover : MonoBehaviour
    {
        public Quaternion RotationDeltaFromInterpolation = Quaternion.identity;
    }
}
