/*
 * Plays the finish sequence when Events.OnFinished fires. The camera snaps to a player view and
 * glides back to its previous pose, listed objects are hidden, and particles switch on after their
 * own delays. Then _ovec is tweened to a target, a sound plays, the camera jumps to a final pose
 * and Events.OnWin is raised. The subscription lasts from Awake to OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Zenvolio.Framework.Events;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Destroyable
{
    public class FinishCastle : MonoBehaviour
    {
        [SerializeField] private float _throwCamDuration;
        [SerializeField] private GameObject _castle;
        [SerializeField] private Transform _ovec;
        [SerializeField] private Transform _camera;
        [SerializeField] private Transform _cameraPlayer;
        [SerializeField] private Transform _cameraFinishPos;
        [SerializeField] private Transform _ovecFinishPos;
        [SerializeField] private float _throwToCamDuration;
        [SerializeField] private float _ovecStartThrow;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private List<GameObject> _objectDestroy;
        [SerializeField] private List<ParticleEnableSequence> _objectAfterDestroy;

        private Vector3 _camFinishPos;
        private Quaternion _camFinishRot;

        private void Awake()
        {
            Events.OnFinished += ExplodeByPlayer;
        }

        private void OnDestroy()
        {
            Events.OnFinished -= ExplodeByPlayer;
        }

        public void ExplodeByPlayer()
        {
            // The current pose must be captured before the camera moves to the player view,
            // because MoveFinishCamera tweens back to it.
            _camFinishPos = _camera.position;
            _camFinishRot = _camera.rotation;
            
            _camera.position = _cameraPlayer.position;
            _camera.rotation = _cameraPlayer.rotation;
            _camera.gameObject.SetActive(true);
            
            MoveFinishCamera();

            foreach (var item in _objectDestroy)
            {
                if(item != null) item.SetActive(false);  
            }
            
            foreach (var item in _objectAfterDestroy)
            {
                // Each entry gets its own coroutine, so all delays are measured in parallel from
                // this moment rather than one after another.
                if(item != null) StartCoroutine(EnableSequence(item));
            }


            
            if (_camera != null && _cameraFinishPos != null)
            {
                StartCoroutine(MoveToFinishCamera());
            }
        }

        private IEnumerator EnableSequence(ParticleEnableSequence sequence)
        {
            // WaitForSeconds uses scaled time, so these delays stretch or stop with
            // Time.timeScale.
            yield return new WaitForSeconds(sequence._time);
            sequence._particle.SetActive(true);
        }



        private IEnumerator MoveToFinishCamera()
        {
            // The ovec tween starts only after _ovecStartThrow seconds. Position and rotation are
            // joined in one sequence, so both finish together after _throwToCamDuration.
            yield return new WaitForSeconds(_ovecStartThrow);
            
            var sequence = DOTween.Sequence();

            sequence.Join(_ovec.transform.DOMove(_ovecFinishPos.position, _throwToCamDuration).SetEase(Ease.Linear));
            sequence.Join(_ovec.transform.DORotateQuaternion(_ovecFinishPos.rotation, _throwToCamDuration).SetEase(Ease.Linear));
            
            yield return sequence.WaitForCompletion();
            
            _audioSource.Play();
            
            // These 0.1-second tweens run on unscaled time and are not awaited, so OnWin fires
            // while the camera is still moving.
            _camera.transform.DOMove(_cameraFinishPos.position, 0.1f).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true);
            _camera.transform.DORotateQuaternion(_cameraFinishPos.rotation, 0.1f).SetEase(Ease.Linear).SetUpdate(isIndependentUpdate: true);
            
            Events.OnWin.Call();
        }

        private void MoveFinishCamera()
        {
            var sequence = DOTween.Sequence();
            // The sequence is not stored, so nothing here can pause or kill it once started.
            sequence.Join(_camera.DOMove(_camFinishPos, _throwCamDuration).SetEase(Ease.Linear));
            sequence.Join(_camera.DORotateQuaternion(_camFinishRot, _throwCamDuration).SetEase(Ease.Linear));
        }


        private void Call()
        {
            Events.OnWin.Call();
        }
    }

    [Serializable]
    public class ParticleEnableSequence
    {
        /// <summary>
        /// This object is activated _time seconds after the finish sequence starts.
        /// </summary>
        public GameObject _particle;
        public float _time;
    }
}
