/*
 * Shows a CountdownTimer on screen. Init stores the timer and hides the slider. StartTimer uses
 * the remaining time as the slider's full range and shows it. Update then copies the remaining
 * time into the text and slider each frame, and hides the slider once the timer reports that it
 * has finished.
 */
using Main;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.Game
{
    public class TimerUI : MonoBehaviour
    {
        [SerializeField] private Slider _uiSlider;
        [SerializeField] private TextMeshProUGUI _text;
        
        private CountdownTimer _countdownTimer;
        /// <summary>
        /// Holds the last remaining time read. Its value at StartTimer becomes the slider's
        /// maximum.
        /// </summary>
        private float _totalTime;

        public void Init(CountdownTimer timer)
        {
            _countdownTimer = timer;
            
            if (_uiSlider != null)
            {
                _uiSlider.gameObject.SetActive(false);
            }
        }

        public void StartTimer()
        {
            _totalTime = _countdownTimer.GetRemainingTime();
            if (_text != null)
            {
                // Rounds up like Update, so 4.5 shows 5 from the first frame.
                _text.text = Mathf.CeilToInt(_totalTime).ToString();
            }
            
            if (_uiSlider != null)
            {
                _uiSlider.gameObject.SetActive(true);
                _uiSlider.maxValue = _totalTime;
                _uiSlider.value = _totalTime;
            }
        }

        private void Update()
        {
            // Until Init supplies a timer, nothing is shown or updated.
            if (_countdownTimer == null)
                return;

            _totalTime = _countdownTimer.GetRemainingTime();
            if (_text != null)
            {
                _text.text = Mathf.CeilToInt(_totalTime).ToString();
            }

            if (_uiSlider != null)
            {
                _uiSlider.value = _totalTime;
            }

            if (_uiSlider != null && _countdownTimer.IsFinished())
            {
                _uiSlider.value = 0f;
                _uiSlider.gameObject.SetActive(false);
            }
        }
    }
}
