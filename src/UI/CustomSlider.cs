/*
 * Draws a value between zero and _maxValue as the fill amount of _FilledImage, and can slide
 * _FollowImage to the edge of the fill. Setting either the value or the maximum redraws the bar.
 * Fill and back sprites are picked by index from _FilledSprites or passed in directly, and nothing
 * changes when that sprite is already shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CustomSlider : MonoBehaviour
    {
        [SerializeField] public float _maxValue = 1f;
        [SerializeField] public float _currentValue = 0.5f;
        [SerializeField] private Image _FilledImage;
        [SerializeField] private List<Sprite> _FilledSprites;
        [SerializeField] private Image _FollowImage;
        [SerializeField] private Image _backImage;
        
        [SerializeField] private TextMeshProUGUI _Text;
        [SerializeField] private string _additionalText;

        private void Start()
        {
            UpdateSlider();
        }

        /// <summary>
        /// Only warns when the current value is above the new maximum and leaves the value
        /// unclamped, so the ratio in UpdateSlider can exceed 1 until SetCurrentValue is called
        /// again.
        /// </summary>
        public void SetMaxValue(float max)
        {
            if (_currentValue > max)
            {
                Debug.LogWarning("Drift _currentValue > max");
            }
            
            _maxValue = max;
            UpdateSlider();
        }

        public void SetCurrentValue(float value)
        {
            if (value > _maxValue)
            {
                Debug.LogWarning(" value > _maxValue");
            }
            // The value is clamped after the warning: with _maxValue 1, an input of 1.5 stores 1
            // and -0.2 stores 0.
            _currentValue = Mathf.Clamp(value, 0, _maxValue);
            UpdateSlider();
        }

        public void SetColor(Color value)
        {
            _FilledImage.color = value;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        public void SetText(string value)
        {
            // _additionalText is added as a suffix, so "75" with "%" shows "75%".
            _Text.text = value + _additionalText;
        }
        
        public void SetSprite(int index)
        {
            if (_FilledImage.sprite == _FilledSprites[index])
                return;
            
            _FilledImage.sprite = _FilledSprites[index];
        }
        
        public void SetSpriteBack(int index)
        {
            if (_backImage == null || _backImage.sprite == _FilledSprites[index])
                return;
            
            _backImage.sprite = _FilledSprites[index];
        }
        
        public void SetSprite( Sprite sprite)
        {
            if (_FilledImage.sprite == sprite)
                return;
            
            _FilledImage.sprite = sprite;
        }
        
        public void SetSpriteBack(Sprite sprite)
        {
            if (_backImage == null || _backImage.sprite == sprite)
                return;
            
            _backImage.sprite = sprite;
        }

        public float GetCurrentValue()
        {
            return _currentValue;
        }

        /// <summary>
        /// The fill is the ratio of value to maximum, so 0.5 of 1 gives 0.5. The follow image's x
        /// is the fill image's local x plus that share of its width: x 0 and width 200 at 0.5 place
        /// it at 100, with y and z set to zero.
        /// </summary>
        private void UpdateSlider()
        {
            if (_FilledImage != null)
            {
                float fillAmount = _currentValue / _maxValue;
                _FilledImage.fillAmount = fillAmount;
                RectTransform filledRT = _FilledImage.rectTransform;
                if (_FollowImage != null)
                {
                    float xValue = filledRT.localPosition.x + filledRT.rect.width * fillAmount;
                    var followVector = new Vector3(xValue, 0f, 0f);
                    _FollowImage.rectTransform.localPosition = followVector;
                }
            }
            else
            {
                Debug.LogError("Filled Image or Follow Image reference is missing!");
            }
        }
    }
}
