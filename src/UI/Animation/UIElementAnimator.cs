/*
 * Base for DOTween animations of a RectTransform. Subclasses implement StartAnimation to build a
 * tween from the serialized duration, ease and loop settings, and store it in Tweener.
 * StopAnimation kills that tween, and RestartAnimation kills it and then builds a new one. Awake
 * starts the animation only when _startOnAwake is set.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Animation
{
    public abstract class UIElementAnimator : MonoBehaviour
    {
        [SerializeField] protected RectTransform _uiElement;
        [SerializeField] protected int _loops;
        [SerializeField] protected LoopType _loopType;
        [SerializeField] protected float _duration = 1f;
        [SerializeField] protected Ease _easeType = Ease.Linear;
        [SerializeField] protected bool _startOnAwake;

        /// <summary>
        /// Holds the last tween a subclass started, and stays null until StartAnimation assigns it.
        /// </summary>
        protected Tweener Tweener;
        
        public abstract void StartAnimation();

        protected virtual void Awake()
        {
            if (_startOnAwake)
            {
                StartAnimation();
            }
        }

        public void StopAnimation()
        {
            if (Tweener != null)
            {
                Tweener.Kill();
            }
        }

        public void RestartAnimation()
        {
            StopAnimation();
            StartAnimation();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
