/*
 * Fills the win panel with a count and a time from WinData and opens its popup. Its buttons, wired
 * once in Awake, raise the restart and exit events.
 */
using Data;
using Zenvolio.Framework.Events;
using TMPro;
using UnityEngine;
using UI.Popups;

namespace UI
{
    public class WinUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _countCurrentLives;
        [SerializeField] private TextMeshProUGUI _time;
        [SerializeField] private PopUpUI _winPopup;
        [SerializeField] private ButtonUI _restartBtn;
        [SerializeField] private ButtonUI _quitBtn;

        private void Awake()
        {
            _restartBtn.OnClick += Restart;
            _quitBtn.OnClick += Events.OnExitClick.Call;
        }

        public void Show(WinData winData)
        {
            // The death count from WinData goes into _countCurrentLives.
            ChangeLives(winData.CountDeath);
            UpdateTime(winData.Time);
            OpenWinPanel();
        }

        private void ChangeLives(int lives)
        {
            _countCurrentLives.text = lives.ToString();
        }

        private void UpdateTime(float time)
        {
            // The time is floored to a whole number, so 63.7 shows as 63.
            _time.text = Mathf.Floor(time).ToString();
        }

        private void OpenWinPanel()
        {
            _winPopup.Show();
        }

        private void Restart()
        {
            Events.OnRestartClick.Call();
        }
    }
}
