/*
 * Runs the settings popup on top of a PopUpUI. Init links the optional restart and exit buttons to
 * global events, loads the saved camera sensitivity into the slider, and forwards later changes as
 * OnSensChange. Show opens the audio controls before the popup. Hide writes the save data before
 * closing.
 */
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Zenvolio.Framework.Events;

namespace UI
{
    public class SettingsPopUpUI : MonoBehaviour
    {
        [SerializeField] private UIAudioControl _audioControl;
        [SerializeField] private Slider _settingsSliderSens;
        [SerializeField] private ButtonUI _resetFromStartBtn;
        [SerializeField] private ButtonUI _settingsExitBtn;
        [SerializeField] private ButtonUI _settingsBackBtn;
        [SerializeField] private Button _settingsBackBackgroundBtn;
        [SerializeField] private PopUpUI _popUpUI;

        public bool IsClosed => _popUpUI.IsClosed;

        public void Init()
        {
            if (_resetFromStartBtn != null)
            {
                _resetFromStartBtn.OnClick += ResetFromStart;
            }
            if (_settingsExitBtn != null)
            {
                _settingsExitBtn.OnClick += Exit;
            }
            if (_settingsSliderSens != null)
            {
                // The value is set before the listener is added, so loading the saved value does
                // not raise OnSensChange.
                _settingsSliderSens.value = Saver.DataSaver.GetCamSens();
                _settingsSliderSens.onValueChanged.AddListener(SensChange);
            }
        }

        private void ResetFromStart()
        {
            Events.OnRestartClick.Call();
        }

        public void Hide()
        {
            Saver.DataSaver.WriteSaveData();
            _popUpUI.Hide();
        }
        
        public void Show()
        {
            _audioControl.Open();
            _popUpUI.Show();
            
        }


        private void SensChange(float arg)
        {
            Events.OnSensChange.Call(arg);
        }

        private void Exit()
        {
            Events.OnExitClick.Call();
        }
    }
}
