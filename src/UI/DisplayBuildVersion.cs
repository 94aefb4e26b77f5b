/*
 * Writes the application's version string into the assigned text once at Start, and does nothing
 * if no text is assigned.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class DisplayBuildVersion : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _versionText;

        private void Start()
        {
            if (_versionText != null)
            {
                _versionText.text = Application.version ?? "";
            }
        }
    }
}
