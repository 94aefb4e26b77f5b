/*
 * Passes a fraction straight to the image's fill amount, which Unity keeps within 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class FillingBar : MonoBehaviour
    {
        [SerializeField] private Image _fillArea;
        
        public void SetFillAmount(float amount)
        {
            _fillArea.fillAmount = amount;
        }
    }
}
