/*
 * Drives the character each frame from keyboard and mouse input and reacts to game events. Init,
 * called from Game.StartGame, subscribes to the explosion, respawn, jump and throw events and
 * marks the player alive; until then, and while dead, Update and LateUpdate return at once. Update
 * feeds the character controller with a constant forward move plus steering and key presses, and
 * LateUpdate feeds the camera. Explode turns off the motor and controller and hides the mesh,
 * Respawn teleports and turns them back on, and TrowPlayer carries the character along an arc with
 * the motor off.
 */
using System.Collections;
using Data;
using KinematicCharacterController;
using KinematicCharacterController.Examples;
using Zenvolio.Framework.Events;
using Triggers;
using UnityEngine;

public class Player : MonoBehaviour
{
	[SerializeField] private KinematicCharacterMotor _kcm;
	[SerializeField] private ExampleCharacterController _characterController;
	[SerializeField] private ExampleCharacterCamera _camera;
	[SerializeField] private GameObject _explodeFX;
	[SerializeField] private PlayerExplosion _explodeTrigger;
	[SerializeField] private Animator _animator;
	[SerializeField] private GameObject _trailFX;
	[SerializeField] private GameObject _tail;
	
	[SerializeField] private System.Collections.Generic.List<AudioClip> _clips;

	private const string MouseXInput = "Mouse X";
	private const string MouseYInput = "Mouse Y";
	private const string MouseScrollInput = "Mouse ScrollWheel";
	private const string HorizontalInput = "Horizontal";
	private const string VerticalInput = "Vertical";
	
	[SerializeField] private float _throwDuration;
	[SerializeField] private float _throwY;
	private bool _isAlive;

	public bool IsAlive => _isAlive;

	public void Init()
	{
		Events.OnBoomStart += Explode;
		Events.OnRespawn += Respawn;
		Events.OnJump += Jump;
		Events.OnTrowPlayer += TrowPlayer;
		_isAlive = true;
		_kcm.enabled = true;
		_animator.enabled = true;
		_camera.SetFollowTransform(_characterController.CameraFollowPoint);
		_camera.IgnoredColliders.Clear();
		_camera.IgnoredColliders.AddRange(_characterController.GetComponentsInChildren<Collider>());
	}

	private void OnDestroy()
	{
		Events.OnBoomStart -= Explode;
		Events.OnRespawn -= Respawn;
		Events.OnJump -= Jump;
		Events.OnTrowPlayer -= TrowPlayer;
	}

	private void Update()
	{
		if (!_isAlive)
			return;

		if (_characterController.IsShifting)
		{
			// The activeSelf check makes the swap from tail to trail happen once per shift instead
			// of every frame; the tail only comes back after the shift reload is over.
			if (!_trailFX.activeSelf)
			{
				_trailFX.SetActive(true);
				_tail.SetActive(false);
			}
		}
		else
		{
			_trailFX.SetActive(false);
			if (!_characterController.IsShiftingReload)
			{
				_tail.SetActive(true);
			}
		}
		
		HandleCharacterInput();
	}

	private void LateUpdate()
	{
		if (!_isAlive)
			return;

		// Handle rotating the camera along with physics movers
		if (_camera.RotateWithPhysicsMover && _characterController.Motor.AttachedRigidbody != null)
		{
			// Turns the camera by the moving platform's rotation delta, then projects onto the
			// plane perpendicular to the character's up and renormalises, so the direction stays a
			// unit vector in that plane.
			_camera.PlanarDirection =
				_characterController.Motor.AttachedRigidbody.GetComponent<PhysicsMover>()
					.RotationDeltaFromInterpolation * _camera.PlanarDirection;
			_camera.PlanarDirection =
				Vector3.ProjectOnPlane(_camera.PlanarDirection, _characterController.Motor.CharacterUp).normalized;
		}

		HandleCameraInput();
	}

	private void HandleCameraInput()
	{
		float verticalLookInput = Input.GetAxisRaw(MouseYInput);
		float horizontalLookInput = Input.GetAxisRaw(MouseXInput);

		Vector3 lookInputVector = new Vector3(horizontalLookInput, verticalLookInput, 0f); 
		lookInputVector *= Saver.DataSaver.GetCamSens();
		// Look input is zeroed unless the cursor is locked, and Game locks it only in its Game
		// state, so the menu, the pause screen and the cutscene do not turn the camera.
		if (Cursor.lockState != CursorLockMode.Locked)
		{
			lookInputVector = Vector3.zero;
		}
		
		float scrollInput = -Input.GetAxis(MouseScrollInput);

		// Apply inputs to the camera
		_camera.UpdateWithInput(Time.deltaTime, scrollInput, lookInputVector);
	}

	private void HandleCharacterInput()
	{
		// Forward is fixed at 1, so the character always runs forward and the player only steers,
		// jumps, crouches and shifts.
		PlayerCharacterInputs characterInputs = new PlayerCharacterInputs {
			
			MoveAxisForward = 1,
			MoveAxisRight = Input.GetAxisRaw(HorizontalInput),
			CameraRotation = _camera.Transform.rotation,
			JumpDown = Input.GetKeyDown(KeyCode.Space),
			CrouchDown = Input.GetKeyDown(KeyCode.C),
			CrouchUp = Input.GetKeyUp(KeyCode.C),
			ShiftDown = Input.GetKeyDown(KeyCode.LeftShift),
		};

		// Apply inputs to character
		_characterController.SetInputs(ref characterInputs);
	}

	private void Explode()
	{
		// Only the first explosion in a life has any effect; clearing _isAlive here is what
		// Game.Die checks to avoid counting a death twice.
		if (gameObject.activeSelf && _isAlive)
		{
			_explodeFX.SetActive(true);
			_explodeTrigger.ActivateTrigger();
			if (_kcm != null)
			{
				_kcm.enabled = false;
			}

			_kcm.BaseVelocity = Vector3.zero;
			if (_characterController != null)
			{
				_characterController.enabled = false;
			}
			
			if (_characterController != null)
			{
				_characterController.MeshRoot.gameObject.SetActive(false);
			}
			_isAlive = false;
		}
	}

	public void Respawn(Transform teleportTo)
	{
		_characterController.Motor.SetPositionAndRotation(teleportTo.transform.position, teleportTo.transform.rotation);
		_camera.SetFollowTransform(_characterController.CameraFollowPoint);
		
		
		_explodeFX.SetActive(false);
		if (_characterController != null)
		{
			_characterController.MeshRoot.gameObject.SetActive(true);
		}
		
		if (_characterController != null)
		{
			_characterController.enabled = true;
		}
		
		if (_kcm != null)
		{
			_kcm.enabled = true;
		}
		_isAlive = true;
		// Integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
		// picked. The list needs at least one entry, and a null entry plays nothing.
		AudioClip clip = _clips[Random.Range(0, _clips.Count)];
		if (clip != null)
		{
			Audio.AudioManager.Instance.PlaySfxSound(clip);
		}
	}

	public void Jump()
	{
		Audio.AudioManager.Instance.PlaySfxSound(Enums.AudioSoundKey.Bee);
	}

	public void TrowPlayer(Transform target)
	{
		if (_kcm != null)
		{
			// The motor stays off for the whole throw so it does not override the positions set
			// each frame; the coroutine turns it back on at the end.
			_kcm.enabled = false;
		}
		Vector3 startPos = _characterController.Motor.transform.position;
		
		StartCoroutine(ThrowWithSinusoid(startPos, target.position));
	}
	
	private IEnumerator ThrowWithSinusoid(Vector3 startPos, Vector3 targetPos)
	{
		float throwTimer = 0f;

		// A _throwDuration of 0 skips the loop and turns the motor back on at once.
		while (throwTimer < _throwDuration)
		{
			throwTimer += Time.deltaTime;
			float progress = throwTimer / _throwDuration;

			// Линейная интерполяция позиции между начальной и конечной точкой
			Vector3 currentPos = Vector3.Lerp(startPos, targetPos, progress);

			// Добавляем график синуса для изменения высоты (Y-оси)
			float heightOffset = Mathf.Sin(progress * Mathf.PI) * _throwY;
			// With _throwY 2, the offset is 0 at the start and end and 2 at progress 0.5. The last
			// frame can overshoot: progress 1.02 leaves Lerp clamped at the target and gives an
			// offset of about -0.13.
			currentPos.y += heightOffset;

			// Рассчитываем направление в сторону конечной точки
			Vector3 directionToTarget = (targetPos - currentPos).normalized;
			// The orientation points from the current arc point straight at the target, not along
			// the arc's tangent.
			Quaternion currentRot = Quaternion.LookRotation(directionToTarget, Vector3.up);

			// Применяем текущую позицию и ориентацию игрока
			_characterController.Motor.SetPositionAndRotation(currentPos, currentRot);

			yield return null; // Ждём следующего кадра
		}
		if (_kcm != null)
		{
			_kcm.enabled = true;
		}
	}




}
