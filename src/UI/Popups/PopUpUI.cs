/*
 * Opens and closes a popup by fading its CanvasGroup, and tracks the state in _isClosed so
 * repeated calls don't restart a fade. Initialize runs in Awake, or earlier from Show or Hide if
 * they are called first, and sets the starting state from _IsShowOnStart. Fades use unscaled time,
 * so popups still animate while the game is paused. Input blocking switches at once, not when the
 * fade ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace UI.Popups
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PopUpUI : MonoBehaviour
    {
        [SerializeField] private float _OpenDuration = .5f;
        [SerializeField] private float _CloseDuration = .5f;
        [SerializeField] private bool _IsShowOnStart;

        public bool IsClosed => _isClosed;

        private bool _isClosed;
        private Vector3 _initialScale;
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Callbacks run on every Hide call, after hiding in GoHome, and on an animated open.
        /// </summary>
        public Action OnClose;
        public Action OnClickHome;
        public Action OnOpen;

        private void Awake()
        {
            Initialize();
        }

        private void OpenPopup()
        {
            if (!_isClosed)
            {
                return;
            }

            _isClosed = false;
            // OnOpen fires as soon as the fade starts, not when it ends.
            OpenCanvasWithFade();
            OnOpen?.Invoke();
        }

        private void ClosePopup()
        {
            if (_isClosed)
            {
                return;
            }

            _isClosed = true;
            CloseCanvasWithFade();
        }


        private void OpenCanvasWithFade()
        {
            // Alpha is reset to 0 first, so every animated open fades in from fully transparent.
            _canvasGroup.alpha = 0;
            _canvasGroup.DOFade(1, _OpenDuration)
                .SetEase(Ease.OutFlash)
                .SetUpdate(true);
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.interactable = true;
        }

        private void CloseCanvasWithFade()
        {
            // Closing fades from the current alpha, so a close during an opening fade starts
            // partway.
            _canvasGroup.DOFade(0, _CloseDuration)
                .SetEase(Ease.InFlash)
                .SetUpdate(true);
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.interactable = false;
        }

        private void OpenWithScale()
        {
            transform.DOScale(_initialScale, _OpenDuration)
                .SetEase(Ease.OutBack)
                .SetUpdate(true);
        }

        private void CloseWithScale()
        {
            transform.DOScale(Vector3.zero, _CloseDuration)
                .SetEase(Ease.InBack)
                .SetUpdate(true);
        }

        public void Show(bool isHard = false)
        {
            if (_canvasGroup == null) 
            {
                Initialize();
            }

            // A hard show snaps the popup visible without animation and leaves OnOpen untouched.
            if (isHard)
            {
                _isClosed = false;
                _canvasGroup.alpha = 1;
                _canvasGroup.blocksRaycasts = true;
                _canvasGroup.interactable = true;
                
                return;
            }

            OpenPopup();
        }

        private void Initialize()
        {
            _initialScale = transform.localScale;
            _canvasGroup = GetComponent<CanvasGroup>();
            // A popup that is not shown on start is also made transparent and non-interactive.
            _isClosed = !_IsShowOnStart;
            
            if (_IsShowOnStart) 
                return;
            
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.interactable = false;
        }


        /// <summary>
        /// OnClose runs before the closed check in ClosePopup, so it fires even when the popup is
        /// already closed.
        /// </summary>
        public void Hide()
        {
            if (_canvasGroup == null)
            {
                Initialize();
            }

            OnClose?.Invoke();
            ClosePopup();
        }

        public void GoHome()
        {
            Hide();
            OnClickHome?.Invoke();
        }

        /// <summary>
        /// Waits sec seconds of scaled time, so Time.timeScale 0 delays the action, unlike the
        /// fades. A null action is skipped.
        /// </summary>
        public void StartAnimateAfter(float sec, Action action)
        {
            StartCoroutine(WaitAndExecuteAction(sec, () => { action?.Invoke();})); 
        }

        private IEnumerator WaitAndExecuteAction(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action.Invoke(); 
        }
    }
    
    
}
