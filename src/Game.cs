/*
 * Runs one play session as a state machine over Enum.GameState. Start subscribes handlers to the
 * static Events and enters Menu. OnStartPlay moves to Cutscene and starts the Tutor, and
 * OnEndCutscene calls StartGame to begin play with a fresh countdown and life count. SetState sets
 * Time.timeScale (through Pause) and the cursor lock for each state, and Player reads that lock. A
 * death costs a life and, after _secondsAfterDie, either respawns the player at the current
 * checkpoint or ends in Lose. Every handler added in Start is removed again in OnDestroy.
 */
using System;
using System.Collections;
using Data;
using Zenvolio.Framework.Events;
using Main;
using Triggers;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    [SerializeField] private GameUI _gameUI;
    [SerializeField] private Player _player;
    /// <summary>
    /// Respawn targets indexed by _currentCheckpoint; checkpoint ids that reach past the end of
    /// this list fall back to index 0.
    /// </summary>
    [SerializeField] private  System.Collections.Generic.List<Checkpoint> _respawnPoints;
    [SerializeField] private UI.Game.TimerUI _timerUI;
    [SerializeField] private Tutor _tutor;
    [SerializeField] private int _timerSeconds;
    [SerializeField] private Camera _camera;
    [SerializeField] private Camera _cameraTutor;
    [SerializeField] private Camera _cameraLose;
    /// <summary>
    /// Index into _respawnPoints used for the next respawn; CheckpointEnter only moves it forward,
    /// apart from the out-of-range reset.
    /// </summary>
    [SerializeField] private int _currentCheckpoint;
    [SerializeField] private int _countStartLives;
    /// <summary>
    /// Lives added each time a checkpoint with a higher id than the current one is entered.
    /// </summary>
    [SerializeField] private int _countLivesOnCheckpoint = 1;
    [SerializeField] private float _secondsAfterDie = 2f;

    private CountdownTimer _countdownTimer;
    private int _countDeath;
    private int _countCurrentLives;
    private bool _isFinish;
    private float _time;
    private bool _isPause;
    private Enum.GameState _state;

    private void Start()
    {
        Saver.DataSaver.InitSave();
        Events.OnFinished += Finish;
        Events.OnDie += Die;
        Events.OnRespawn += Respawn;
        Events.OnEndCutscene += StartGame;
        Events.OnCheckpointTrigger += CheckpointEnter;
        Events.OnRestartClick += Restart;
        Events.OnWin += Win;
        Events.OnExitClick += Exit;
        Events.OnStartPlay += StartPlay;
        Events.OnSensChange += Saver.DataSaver.CamSensChange;
        SetState(Enum.GameState.Menu);
        Audio.AudioManager.Instance.Init();
        Audio.AudioManager.Instance.PlayMusic(Enums.AudioSoundKey.MenuTheme);
        _gameUI.Init();
    }

    private void StartPlay()
    {
        Audio.AudioManager.Instance.StopMusic();
        SetState(Enum.GameState.Cutscene);
        _tutor.Init();
    }

    private void OnDestroy()
    {
        Events.OnFinished -= Finish;
        Events.OnDie -= Die;
        Events.OnRespawn -= Respawn;
        Events.OnEndCutscene -= StartGame;
        Events.OnCheckpointTrigger -= CheckpointEnter;
        Events.OnRestartClick -= Restart;
        Events.OnWin -= Win;
        Events.OnExitClick -= Exit;
        Events.OnStartPlay -= StartPlay;
        Events.OnSensChange -= Saver.DataSaver.CamSensChange;
    }

    public void StartGame()
    {
        SetState(Enum.GameState.Game);
        _camera.enabled = true;
        _cameraTutor.gameObject.SetActive(false);
        _player.Init();
        // A new timer is made on each StartGame and given Die as its callback, then started at
        // _timerSeconds; the UI is bound to the same instance before it starts.
        _countdownTimer = new CountdownTimer(this);
        _countdownTimer.Init(Die);
        _timerUI.Init(_countdownTimer);
        _countdownTimer.Start(_timerSeconds);
        _timerUI.StartTimer();
        // Lives are reset here rather than in Start, so they count from the start of play.
        _countCurrentLives = _countStartLives;
        Audio.AudioManager.Instance.PlayMusic(Enums.AudioSoundKey.GameTheme);
    }

    private void Update()
    {
        // Run time accumulates scaled deltaTime, so it stands still in Menu, Paused and Win, where
        // timeScale is 0, but advances during the cutscene; it stops once Finish sets _isFinish.
        if (!_isFinish) 
        {
            _time += Time.deltaTime;
            Events.OnUpdateTime.Call(_time);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Update still runs at timeScale 0, so Escape can leave Paused. It toggles between
            // Game and Paused, raises the skip event in Cutscene, and does nothing in the other
            // states.
            switch (_state)
            {
                case Enum.GameState.Menu:
                case Enum.GameState.WinAnim:
                case Enum.GameState.Win:
                case Enum.GameState.Lose:
                    return;
                case Enum.GameState.Game:
                    Events.OnEscDown.Call();
                    SetState(Enum.GameState.Paused);
                    return;
                case Enum.GameState.Paused:
                    Events.OnEscDown.Call();
                    SetState(Enum.GameState.Game);
                    return;
                case Enum.GameState.Cutscene:
                    Events.OnSkipCutscene.Call();
                    return;
                default:
                    return;
            }
        }
    }
    
    private void SetState(Enum.GameState state)
    {
        _state = state;
        
        // WinAnim and Lose leave timeScale unchanged (1 when coming from Game), so animations keep
        // running; Lose also swaps to the lose camera.
        switch (_state)
        {
            case Enum.GameState.Menu:
            {
                Pause(true);
                Cursor.lockState = CursorLockMode.None;
                break;
            }

            case Enum.GameState.Cutscene:
            {
                Pause(false);
                Cursor.lockState = CursorLockMode.None;
                break;
            }
            case Enum.GameState.Game:
            {
                Pause(false);
                Cursor.lockState = CursorLockMode.Locked;
                break;
            }
            case Enum.GameState.Paused:
            {
                Pause(true);
                Cursor.lockState = CursorLockMode.None;
                break;
            }
            case Enum.GameState.WinAnim:
            {
                Cursor.lockState = CursorLockMode.None;
                Audio.AudioManager.Instance.StopMusic();
                break;
            }
            case Enum.GameState.Win:
            {
                Cursor.lockState = CursorLockMode.None;
                Pause(true);
                break;
            }
            case Enum.GameState.Lose:
            {
                Cursor.lockState = CursorLockMode.None;
                Audio.AudioManager.Instance.StopMusic();
                Audio.AudioManager.Instance.PlaySfxSound(Enums.AudioSoundKey.Lose);
                _cameraLose.gameObject.SetActive(true);
                _camera.gameObject.SetActive(false);
                break;
            }
        }
    }

    private void Win()
    {
        SetState(Enum.GameState.Win);
        // Summary for the win screen: deaths so far, remaining lives, two constant 1 values and
        // the elapsed _time.
        Events.OnWinDataShow.Call(new WinData(_countDeath,_countCurrentLives, 1, 1, _time));
    }

    private void Pause(bool pause)
    {
        Time.timeScale = pause ? 0 : 1;
        _isPause = pause;
    }

    private void CheckpointEnter(int id)
    {
        // Only a higher id advances the checkpoint and grants lives, so entering an older or the
        // same checkpoint gives nothing. With the default of 1, current 2 and id 3 gives
        // checkpoint 3 and one extra life, while id 1 changes nothing.
        if (_currentCheckpoint < id)
        {
            _currentCheckpoint = id;
            _countCurrentLives += _countLivesOnCheckpoint;
        }
        // An id at or past the list end resets to 0. With 3 respawn points, id 5 first sets 5 and
        // then falls back to 0, but the lives have already been added.
        if (_respawnPoints.Count <= _currentCheckpoint)
        {
            _currentCheckpoint = 0;
        }
        // Lives are broadcast on every entry, even when unchanged.
        Events.OnChangeLivesCount.Call(_countCurrentLives);
    }
    
    private void Respawn(Transform point)
    {
        // Only the countdown restarts here, at the full _timerSeconds; the Player moves itself to
        // the point from its own OnRespawn handler.
        _countdownTimer.Start(_timerSeconds);
        _timerUI.StartTimer();
        Debug.Log("Respawn");
    }

    private void Finish()
    {
        // Entering WinAnim before calling Die lets Die count the death and trigger the explosion,
        // while its Game-state check skips both the respawn and lose coroutines.
        _isFinish = true;
        _camera.enabled = false;
        SetState(Enum.GameState.WinAnim);
        Die();
        Debug.Log("Finish");
    }

    private void Die()
    {
        // IsAlive turns false once OnBoomStart reaches Player.Explode, so a second trigger in the
        // same life, such as timer expiry plus a hazard, is counted only once.
        if (_player.IsAlive)
        {
            _countDeath++;
            _countCurrentLives--;
            _countdownTimer.Stop();
            Events.OnBoomStart.Call();
            Events.OnChangeLivesCount.Call(_countCurrentLives);
            Debug.Log("Die");
            // Only a death in Game leads anywhere. The lose branch needs lives to reach exactly 0:
            // 3 start lives plus 1 from a checkpoint run out on the fourth death.
            if (_state == Enum.GameState.Game)
            {
                if (_countCurrentLives == 0)
                {
                    StartCoroutine(WaitAfterDieLose());
                }
                else
                {
                    StartCoroutine(WaitAfterDie());
                }
            }
            
        }
    }
    
    private void Restart()
    {
        // timeScale is global and survives the scene reload, so it is reset from whatever the
        // pause or win state left it at.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
    
    private IEnumerator WaitAfterDie()
    {
        // WaitForSeconds uses scaled time, so pausing during this wait delays the respawn.
        yield return new WaitForSeconds(_secondsAfterDie);
        // Both this class's Respawn and Player.Respawn handle this event.
        Events.OnRespawn.Call(_respawnPoints[_currentCheckpoint].Point);
    }

    private IEnumerator WaitAfterDieLose()
    {
        yield return new WaitForSeconds(_secondsAfterDie);
        // OnLose is raised before the state change that stops the music and swaps the cameras.
        Events.OnLose.Call();
        SetState(Enum.GameState.Lose);
    }
    
    private void Exit()
    {
        Application.Quit();
    }
}
