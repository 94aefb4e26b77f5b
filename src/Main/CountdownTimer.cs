/*
 * Counts down frame by frame on a coroutine borrowed from a host MonoBehaviour, then invokes a
 * callback. Disabling or destroying the host stops the countdown.
 */
using System.Collections;
using UnityEngine;

namespace Main
{
    public class CountdownTimer
    {
        private Coroutine _timerCoroutine;
        private float _remainingTime;
        private MonoBehaviour _monoBehaviour;
        
        public event System.Action OnTimerFinished;

        private bool isFinished;

        public CountdownTimer(MonoBehaviour monoBehaviour)
        {
            _monoBehaviour = monoBehaviour;
            isFinished = true;
        }

        public void Init(System.Action onFinish)
        {
            // Assignment replaces any earlier handler rather than adding another one.
            OnTimerFinished = onFinish;
        }

        public void Start(float timeInSeconds)
        {
            if (_timerCoroutine != null)
            {
                _monoBehaviour.StopCoroutine(_timerCoroutine);
            }

            // A time of zero or less skips the loop. Because a coroutine runs up to its first
            // yield immediately, the callback then fires inside this Start call.
            _remainingTime = timeInSeconds;
            isFinished = false;
            _timerCoroutine = _monoBehaviour.StartCoroutine(TimerCoroutine());
        }

        private IEnumerator TimerCoroutine()
        { 
            while (_remainingTime > 0)
            {
                yield return null;
                // Time is subtracted after each frame, so the last frame can push the value below
                // zero; it is reset to 0 after the loop.
                _remainingTime -= Time.deltaTime;
            }
            
            _remainingTime = 0;
            isFinished = true;

            OnTimerFinished?.Invoke();
        }
        
        public float GetRemainingTime()
        {
            return Mathf.Max(0, _remainingTime);
        }
        
        public bool IsFinished()
        {
            return isFinished;
        }
        
        public void Stop()
        {
            if (_timerCoroutine != null)
            {
                _monoBehaviour.StopCoroutine(_timerCoroutine);
                _timerCoroutine = null;
            }
            // Marks the timer finished without invoking OnTimerFinished.
            isFinished = true;
        }
    }
}
