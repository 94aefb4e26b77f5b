/*
 * Scales _uiElement toward _targetScale, using unscaled time. It remembers the scale from Awake,
 * so each restart begins at that size.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Animation
{
    public class UIScaleAnimator : UIElementAnimator
    {
        [SerializeField] private Vector3 _targetScale = Vector3.one;

        private Vector3 _initScale;

        /// <summary>
        /// Replaces the base Awake without calling it, so the start-on-awake check is repeated
        /// here, after _initScale has been captured.
        /// </summary>
        protected override void Awake()
        {
            _initScale = _uiElement.localScale;
            
            if (_startOnAwake)
            {
                StartAnimation();
            }
        }

        public override void StartAnimation()
        {
            if (Tweener != null)
            {
                Tweener.Kill();
                _uiElement.localScale = _initScale;
            }
            
            Tweener = _uiElement.DOScale(_targetScale, _duration)
                .SetEase(_easeType)
                .SetLoops(_loops, _loopType)
                .SetUpdate(true);
        }
    }
}
