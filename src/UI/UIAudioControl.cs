using Audio;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Music and sound sliders and mute buttons over AudioManager.Instance; each button's icon
    /// shows whether its channel is on.
    /// </summary>
    public class UIAudioControl : MonoBehaviour
    {
        [SerializeField] private Slider _musicSlider;
        [SerializeField] private Slider _sfxSlider;
        [SerializeField] private ButtonUI _musicBtn;
        [SerializeField] private ButtonUI _sfxBtn;

        private void Awake()
        {
            _musicSlider.onValueChanged.AddListener(volume => AudioManager.Instance.SetMusicVolume(volume));
            _sfxSlider.onValueChanged.AddListener(volume => AudioManager.Instance.SetSfxVolume(volume));
            _musicBtn.OnClick += () => _musicBtn.SetActiveIcon(!AudioManager.Instance.ToggleMusic());
            _sfxBtn.OnClick += () => _sfxBtn.SetActiveIcon(!AudioManager.Instance.ToggleSfx());
        }

        /// <summary>
        /// Shows the current volumes and mute states.
        /// </summary>
        public void Open()
        {
            _musicSlider.value = AudioManager.Instance.MusicVol;
            _sfxSlider.value = AudioManager.Instance.SfxVol;
            _musicBtn.SetActiveIcon(AudioManager.Instance.MusicIsActive);
            _sfxBtn.SetActiveIcon(AudioManager.Instance.SfxIsActive);
        }
    }
}
