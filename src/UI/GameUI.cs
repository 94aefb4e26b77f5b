/*
 * Connects the in-game HUD and popups to the global Events hub. Init subscribes handlers that
 * update lives, time and the shift slider, toggle the Esc settings popup, and show the lose panel,
 * the win panel and the cutscene skip button. It also wires buttons that raise the restart, skip,
 * start-play and exit events, and it must be called before any of this works. OnDestroy removes
 * the Events subscriptions. The button subscriptions are not removed here, and ButtonUI clears its
 * own events when it is destroyed.
 */
using TMPro;
using UnityEngine;
using Data;
using Zenvolio.Framework.Events;
using UI.Popups;

namespace UI
{
    public class GameUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _countCurrentLives;
        [SerializeField] private TextMeshProUGUI _time;

        [SerializeField] private CanvasGroup _gameUi;
        [SerializeField] private SettingsPopUpUI _escPopup;
        [SerializeField] private SettingsPopUpUI _menuPopup;
        [SerializeField] private PopUpUI _losePopup;
        [SerializeField] private WinUI _win;
        [SerializeField] private CustomSlider _shiftSlider;

        [SerializeField] private ButtonUI _restartBtn1;
        [SerializeField] private ButtonUI _skipCutscene;
        [SerializeField] private ButtonUI _startPlay;
        [SerializeField] private ButtonUI _quitBtn;

        public void Init()
        {
            Events.OnChangeLivesCount += ChangeLives;
            Events.OnUpdateTime += UpdateTime;
            Events.OnEscDown += ToggleEscPopup;
            Events.OnUpdateShift += UpdateShift;
            Events.OnLose += OpenLosePanel;
            Events.OnFinished += Finished;
            Events.OnWinDataShow += OpenWinPanel;
            Events.OnStartCutscene += ShowSkip;
            Events.OnEndCutscene += HideSkip;

            _restartBtn1.OnClick += Restart;
            _skipCutscene.OnClick += SkipCutscene;
            _startPlay.OnClick += StartPlay;
            // The quit button raises the exit event directly, with no handler of its own.
            _quitBtn.OnClick += Events.OnExitClick.Call;
            
            // The menu popup opens right away, while the Esc popup is only prepared and waits for
            // the Esc key.
            _menuPopup.Init();
            _menuPopup.Show();
            _escPopup.Init();
        }

        private void OnDestroy()
        {
            Events.OnChangeLivesCount -= ChangeLives;
            Events.OnUpdateTime -= UpdateTime;
            Events.OnEscDown -= ToggleEscPopup;
            Events.OnUpdateShift -= UpdateShift;
            Events.OnLose -= OpenLosePanel;
            Events.OnFinished -= Finished;
            Events.OnWinDataShow -= OpenWinPanel;
            Events.OnStartCutscene -= ShowSkip;
            Events.OnEndCutscene -= HideSkip;
            
        }
        
        /// <summary>
        /// Each Esc press flips the popup based on its closed flag. Hiding through SettingsPopUpUI
        /// also writes save data.
        /// </summary>
        private void ToggleEscPopup()
        {
            if (_escPopup.IsClosed)
            {
                _escPopup.Show();
            }
            else
            {
                _escPopup.Hide();
            }
        }

        private void ChangeLives(int lives)
        {
            _countCurrentLives.text = lives.ToString();
        }
        private void UpdateTime(float time)
        {
            // Floor drops the fraction, so 12.9 shows as 12.
            _time.text = Mathf.Floor(time).ToString();
        }

        private void UpdateShift(float val)
        {
            _shiftSlider.SetCurrentValue(val);
        }

        private void Finished()
        {
            // Alpha 0 only hides the HUD visually and leaves the CanvasGroup's raycast and
            // interactable settings unchanged.
            _gameUi.alpha = 0;
        }

        private void OpenLosePanel()
        {
            _losePopup.Show();
        }

        private void OpenWinPanel(WinData winData)
        {
            _win.Show(winData);
        }

        private void SkipCutscene()
        {
            Events.OnSkipCutscene.Call();
        }

        private void HideSkip()
        {
            _skipCutscene.Hide();
        }

        private void ShowSkip()
        {
            _skipCutscene.Show();
        }

        private void StartPlay()
        {
            _menuPopup.Hide();
            Events.OnStartPlay.Call();
        }

        private void Restart()
        {
            Events.OnRestartClick.Call();
        }
    }
}
