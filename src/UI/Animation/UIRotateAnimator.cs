/*
 * Rotates _uiElement to the Euler angles in _targetRotate. SetUpdate(true) runs the tween on
 * unscaled time, so it keeps playing while Time.timeScale is zero.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Animation
{
    public class UIRotateAnimator : UIElementAnimator
    {
        [SerializeField] private Vector3 _targetRotate = Vector3.one;

        public override void StartAnimation()
        {
            if (Tweener != null)
            {
                Tweener.Kill();
            }
            
            Tweener = _uiElement.DORotate(_targetRotate, _duration)
                .SetEase(_easeType)
                .SetLoops(_loops, _loopType)
                .SetUpdate(true);
        }
    }
}
