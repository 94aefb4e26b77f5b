// Stand-in for the Kinematic Character Controller asset's example character, in this project's
// variant with the shift (a dash with a reload): moves along the camera's planar rotation, jumps
// when grounded, crouches by squashing MeshRoot. Does nothing while disabled.
using UnityEngine;
using Zenvolio.Framework.Events;

namespace KinematicCharacterController.Examples
{
    public struct PlayerCharacterInputs
    {
        public float MoveAxisForward;
        public float MoveAxisRight;
        public Quaternion CameraRotation;
        public bool JumpDown;
        public bool CrouchDown;
        public bool CrouchUp;
        public bool ShiftDown;
    }

    public class ExampleCharacterController : MonoBehaviour
    {
        public KinematicCharacterMotor Motor;
        public Transform CameraFollowPoint;
        public Transform MeshRoot;

        [SerializeField] private float _speed = 10f;
        [SerializeField] private float _shiftSpeed = 25f;
        [SerializeField] private float _shiftSeconds = 0.5f;
        [SerializeField] private float _shiftReloadSeconds = 2f;
        [SerializeField] private float _jumpSpeed = 10f;
        [SerializeField] private float _gravity = 30f;

        private Vector3 _moveVector;
        private bool _jumpRequested;
        private float _verticalSpeed;
        private float _shiftTimer;

        public bool IsShifting { get; private set; }
        public bool IsShiftingReload { get; private set; }

        public void SetInputs(ref PlayerCharacterInputs inputs)
        {
            if (!enabled) return;
            Vector3 up = Motor.CharacterUp;
            Vector3 planarDirection = Vector3.ProjectOnPlane(inputs.CameraRotation * Vector3.forward, up).normalized;
            Vector3 move = new Vector3(inputs.MoveAxisRight, 0f, inputs.MoveAxisForward);
            _moveVector = Quaternion.LookRotation(planarDirection, up) * (move.magnitude > 1f ? move.normalized : move);
            _jumpRequested |= inputs.JumpDown;
            if (inputs.CrouchDown) MeshRoot.localScale = new Vector3(1f, 0.5f, 1f);
            // Stands straight up at once; the asset's example controller also resizes the motor's
            // capsule and stays crouched while something is overhead.
            if (inputs.CrouchUp) MeshRoot.localScale = Vector3.one;
            if (inputs.ShiftDown && !IsShifting && !IsShiftingReload)
            {
                IsShifting = true;
                _shiftTimer = 0f;
            }
        }

        private void Update()
        {
            _shiftTimer += Time.deltaTime;
            if (IsShifting && _shiftTimer >= _shiftSeconds)
            {
                IsShifting = false;
                IsShiftingReload = true;
                _shiftTimer = 0f;
            }
            if (IsShiftingReload)
            {
                float progress = Mathf.Clamp01(_shiftTimer / _shiftReloadSeconds);
                IsShiftingReload = progress < 1f;
                Events.OnUpdateShift.Call(progress);
            }

            if (Motor.IsGrounded)
            {
                _verticalSpeed = 0f;
                if (_jumpRequested)
                {
                    _verticalSpeed = _jumpSpeed;
                    Events.OnJump.Call();
                }
            }
            else
            {
                _verticalSpeed -= _gravity * Time.deltaTime;
            }
            _jumpRequested = false;
            Motor.BaseVelocity = _moveVector * (IsShifting ? _shiftSpeed : _speed) + Vector3.up * _verticalSpeed;
        }
    }
}
