/*
 * Moves _uiElement in world space toward _targetTransform and raises OnCompleteAnimation when the
 * tween completes.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Animation
{
    public class UIPositionAnimator : UIElementAnimator
    {
        [SerializeField] private Transform _targetTransform;
        [SerializeField] private bool _x;
        [SerializeField] private bool _y;
        
        public event System.Action OnCompleteAnimation;

        public override void StartAnimation()
        {
            if (Tweener != null)
            {
                Tweener.Kill();
            }

            if (_uiElement == null)
            {
                return;
            }
            
            // Each axis comes from the target only if its flag is set, and z is always zero: with
            // only _x set, this object at (10, 20) and the target at (50, 80), the goal is (50,
            // 20, 0).
            var targetPosition = new Vector3(_x? _targetTransform.position.x : transform.position.x, _y? _targetTransform.position.y : transform.position.y);

            Tweener = _uiElement.DOMove(targetPosition, _duration)
                .SetEase(_easeType)
                .SetLoops(_loops, _loopType)
                .OnComplete(Complete);
        }

        private void Complete()
        {
            OnCompleteAnimation?.Invoke();
        }
    }
}
