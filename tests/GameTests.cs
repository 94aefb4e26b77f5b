/*
 * Plays the level from start to finish through scripted input lines and checks what it shows after
 * each step. Every test gets a fresh world from the World base, and then the constructor loads the
 * level. Play hands each line, such as "click PlayButton", "press Escape", "axis Horizontal 1" or
 * "wait 0.5", to Commands.Run in the order given, so each line sees whatever the earlier ones left
 * behind. Obj, Get and Text look objects up by their scene name, and the small helpers read the
 * hero, the music source, the last sound effect and the mixer. The timings in the asserts are the
 * level's own: the checkpoint has added a life by 3 seconds, and the hazard has killed the hero by
 * 5.
 */
using System.IO;
using System.Linq;
using Audio;
using KinematicCharacterController.Examples;
using Saver;
using TMPro;
using UI;
using UI.Animation;
using UI.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Events = Zenvolio.Framework.Events.Events;

/// <summary>
/// Jobs 1 to 22: the level as the start builds it, played as the start plays it.
/// </summary>
public class GameTests : World
{
    /// <summary>
    /// The World base constructor runs first, so the level is always loaded into an empty world
    /// with its own data folder.
    /// </summary>
    public GameTests() => Level.Load();

    private static Vector3 Hero => Obj("Hero").transform.position;
    private static bool Alive => Get<Player>("Hero").IsAlive;
    /// <summary>
    /// Open is the inverse of PopUpUI.IsClosed, not a check on the popup's alpha or active flag.
    /// </summary>
    private static bool Open(string popup) => !Get<PopUpUI>(popup).IsClosed;
    private static AudioSource Music => Get<AudioSource>("MusicSource");
    /// <summary>
    /// Gives null instead of throwing before any effect has played.
    /// </summary>
    private static string LastSound => Get<AudioSource>("SfxSource").LastPlayed?.name;

    /// <summary>
    /// Starts a run the way a player does: it leaves the menu, then skips the cutscene, so the game
    /// camera is live and the countdown starts from 20.
    /// </summary>
    private static void StartGame() => Play("click PlayButton", "click SkipButton");

    // Steers right far enough to pass the hazard.
    private static void Dodge() => Play("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");

    /// <summary>
    /// Gives NaN when the mixer has no such parameter, so an assert on a wrong name fails instead
    /// of matching a default of zero.
    /// </summary>
    private static float MixerDb(string parameter) => Level.Mixer.GetFloat(parameter, out var value) ? value : float.NaN;

    [Fact]
    public void LaunchShowsTheMenuFrozen()
    {
        // -10 dB is what the default music volume of 0.5 maps to, the same pair that
        // AudioManagerPlaysByKeyAndClipAndMapsVolumes checks directly.
        Assert.Equal(-10f, MixerDb("MusicVolume"));
        Assert.Equal(("MenuTheme", true), (Music.clip.name, Music.isPlaying));
        Assert.True(Open("MenuPopup"));
        Assert.Equal((0f, CursorLockMode.None), (Time.timeScale, Cursor.lockState));
        Assert.Equal("1.0.0", Text("VersionLabel"));
        // Time is frozen at the menu: Escape opens no pause popup there, and a full second of
        // waiting leaves the hero where it started on z.
        Play("press Escape", "wait 1");
        Assert.False(Open("EscPopup"));
        Assert.Equal(Vector3.zero.z, Hero.z);
    }

    [Fact]
    public void PlayRunsTheCutsceneThenTheGame()
    {
        Play("click PlayButton");
        Assert.False(Open("MenuPopup"));
        Assert.False(Music.isPlaying);
        Assert.True(Obj("SkipButton").activeSelf);
        // The tutor line changes after 1.5 seconds. The game camera takes over only after 3.6
        // seconds in all, which is also when the skip button disappears.
        Assert.Equal("Tutorial1", Get<AudioSource>("Tutor").LastPlayed.name);
        Play("wait 1.5");
        Assert.Equal("Tutorial2", Get<AudioSource>("Tutor").LastPlayed.name);
        Assert.False(Get<Camera>("GameCamera").enabled);
        Play("wait 2.1");
        Assert.True(Get<Camera>("GameCamera").enabled);
        Assert.False(Obj("SkipButton").activeSelf);
    }

    [Fact]
    public void EscapeSkipsTheCutscene()
    {
        // Escape does the skip button's job here, and the same press does not also open the pause
        // popup.
        Play("click PlayButton", "press Escape");
        Assert.True(Get<Camera>("GameCamera").enabled);
        Assert.False(Obj("SkipButton").activeSelf);
        Assert.False(Open("EscPopup"));
    }

    [Fact]
    public void GameStartsWithCameraLivesCountdownAndTheme()
    {
        StartGame();
        Assert.True(Get<Camera>("GameCamera").enabled);
        Assert.False(Obj("TutorCamera").activeSelf);
        Assert.True(Alive);
        // The countdown starts at 20 seconds, which is also the slider's maximum, and the hero has
        // three lives.
        Assert.Equal(("20", "3"), (Text("Countdown"), Text("Lives")));
        Assert.Equal(20f, Get<Slider>("CountdownSlider").maxValue);
        Assert.Equal(("GameTheme", CursorLockMode.Locked), (Music.clip.name, Cursor.lockState));
    }

    [Fact]
    public void HeroRunsSteersAndLooksOnlyWhileTheCursorIsLocked()
    {
        StartGame();
        Play("wait 1");
        // After one second of running, the hero is about 10 units along z, so its forward speed is
        // close to 10 per second. The following camera stays behind it.
        Assert.InRange(Hero.z, 9f, 11f);
        Assert.True(Obj("GameCamera").transform.position.z < Hero.z);
        // Half a second of full right input must carry the hero past x = 3.
        Play("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
        Assert.True(Hero.x > 3f);
        var camera = Get<ExampleCharacterCamera>("GameCamera");
        // Escape unlocks the cursor and pauses, so a 90 degree look input is ignored. The planar
        // direction still points along z (z = 1) after the second Escape resumes.
        Play("press Escape", "axis Mouse X 90", "wait 0.1", "axis Mouse X 0", "press Escape");
        Assert.Equal(1f, camera.PlanarDirection.z, 3);
        // With the cursor locked again, the same 90 degree input turns the view a quarter turn,
        // which leaves z at 0.
        Play("axis Mouse X 90", "wait 0.02", "axis Mouse X 0");
        Assert.Equal(0f, camera.PlanarDirection.z, 3);
    }

    [Fact]
    public void SpaceJumpsWithTheBeeSound()
    {
        StartGame();
        // A tenth of a second after Space, the hero is already above 0.5 and Bee is the last sound
        // played.
        Play("press Space", "wait 0.1");
        Assert.Equal("Bee", LastSound);
        Assert.True(Hero.y > 0.5f);
    }

    [Fact]
    public void ShiftDashesThenReloadsAndCCrouches()
    {
        StartGame();
        // Dashing swaps the tail for the trail. The ShiftBar then refills over about three
        // seconds: it is partway at 1.1 s and full at 3.1 s, when the tail returns.
        Play("press LeftShift", "wait 0.1");
        Assert.True(Obj("Trail").activeSelf);
        Assert.False(Obj("Tail").activeSelf);
        Play("wait 1");
        Assert.InRange(Get<CustomSlider>("ShiftBar").GetCurrentValue(), 0.1f, 0.9f);
        Assert.False(Obj("Tail").activeSelf);
        Play("wait 2");
        Assert.True(Obj("Tail").activeSelf);
        Assert.Equal(1f, Get<CustomSlider>("ShiftBar").GetCurrentValue());
        // Holding C halves the hero mesh's height scale to 0.5, and releasing it restores 1.
        Play("hold C", "wait 0.1");
        Assert.Equal(0.5f, Obj("HeroMesh").transform.localScale.y);
        Play("release C", "wait 0.1");
        Assert.Equal(1f, Obj("HeroMesh").transform.localScale.y);
    }

    [Fact]
    public void RunTimeIsFloored()
    {
        StartGame();
        // After 2.5 seconds the label reads "2": the run time drops the fraction rather than
        // rounding up to 3.
        Play("wait 2.5");
        Assert.Equal("2", Text("Time"));
    }

    [Fact]
    public void CountdownRunsOutAndKills()
    {
        StartGame();
        // Turning the hero round first keeps it off the route where the checkpoint and the hazard
        // lie. The only death is then the countdown's, at 20 seconds, and lives go from 3 to 2
        // without passing through 4.
        Play("axis Mouse X 180", "wait 0.02", "axis Mouse X 0", "wait 10");
        Assert.Equal("10", Text("Countdown"));
        Assert.InRange(Get<Slider>("CountdownSlider").value, 9.9f, 10f);
        Play("wait 10");
        Assert.False(Alive);
        Assert.Equal("2", Text("Lives"));
        // Two seconds after death the hero respawns. The countdown is reset to 20, and its slider
        // is visible and falls again by about one per second.
        Play("wait 2");
        Assert.True(Alive);
        Assert.Equal("20", Text("Countdown"));
        var slider = Get<Slider>("CountdownSlider");
        Assert.True(slider.gameObject.activeSelf);
        Assert.InRange(slider.value, 19.5f, 20f);
        Play("wait 1");
        Assert.InRange(slider.value, 18.5f, 19.5f);
    }

    [Fact]
    public void HazardBlowsTheHeroUpAndASecondDeathCountsOnce()
    {
        StartGame();
        // By 5 seconds the hazard has killed the hero and shown the explosion. Lives read 3
        // because the checkpoint passed at about 3 seconds had raised them to 4.
        Play("wait 5");
        Assert.False(Alive);
        Assert.True(Obj("Explosion").activeSelf);
        Assert.Equal("3", Text("Lives"));
        // A second death signal while the hero is already dead must not take another life.
        Events.OnDie.Call();
        Assert.Equal("3", Text("Lives"));
        Play("wait 2");
        Assert.True(Alive);
        // The respawn puts the hero back at the checkpoint, z between 30 and 33, with a Respawn
        // sound and a fresh countdown.
        Assert.StartsWith("Respawn", LastSound);
        Assert.Equal("20", Text("Countdown"));
        Assert.InRange(Hero.z, 30f, 33f);
    }

    [Fact]
    public void CheckpointGivesALifeOnlyOnce()
    {
        StartGame();
        Play("wait 3");
        Assert.Equal("4", Text("Lives"));
        // Four more seconds cover the hazard death at 5 and the respawn at 7 back at the
        // checkpoint. Passing the checkpoint again adds nothing, so lives are 4 - 1 = 3.
        Play("wait 4");
        Assert.InRange(Hero.z, 30f, 33f);
        Assert.Equal("3", Text("Lives"));
    }

    [Fact]
    public void LosingAllLivesShowsTheLosePopupAndItsRestartReloads()
    {
        StartGame();
        // After 17 seconds the last life is gone, but the lose popup waits the same 2 seconds that
        // a respawn would.
        Play("wait 17");
        Assert.Equal("0", Text("Lives"));
        Assert.False(Open("LosePopup"));
        Play("wait 2");
        Assert.True(Open("LosePopup"));
        Assert.Equal("Lose", LastSound);
        Assert.True(Obj("LoseCamera").activeSelf);
        Assert.False(Obj("GameCamera").activeSelf);
        // Escape on the lose screen must not block its restart button, which reloads to the frozen
        // menu.
        Play("press Escape", "click LoseRestartButton", "wait 0.1");
        Assert.True(Open("MenuPopup"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ExplosionBreaksTheWallOneStageAtATimeUpToSix()
    {
        StartGame();
        Play("wait 5");
        Assert.False(Obj("WallStage0").activeSelf);
        Assert.True(Obj("WallStage1").activeSelf);
        var wall = Get<Destroyable.DestroyableWall>("Wall");
        // The first explosion has hidden stage 0 and shown stage 1. Six more calls with no player
        // then step the wall further, until none of stages 0 to 5 is active.
        for (int i = 0; i < 6; i++) wall.ExplodeByPlayer(null);
        Assert.DoesNotContain(Enumerable.Range(0, 6), i => Obj("WallStage" + i).activeSelf);
    }

    [Fact]
    public void ThrowFlingsTheHeroAlongAnArcToItsTarget()
    {
        StartGame();
        Dodge();
        // Having dodged the hazard, the hero reaches the throw. It is above y = 5 mid-arc at 7
        // seconds, and 1.2 seconds later it has landed at y = 0 with z between 95 and 98.
        Play("wait 7");
        Assert.True(Hero.y > 5f);
        Play("wait 1.2");
        Assert.Equal(0f, Hero.y);
        Assert.InRange(Hero.z, 95f, 98f);
    }

    [Fact]
    public void FinishPlaysTheEndingThenWinsAndWinRestartReloads()
    {
        StartGame();
        Dodge();
        // The finish is reached by 10.5 seconds. The HUD fades to alpha 0, the hero stops counting
        // as alive, the finish camera shows and the whole castle is hidden.
        Play("wait 10.5");
        Assert.Equal(0f, Get<CanvasGroup>("Hud").alpha);
        Assert.False(Alive);
        Assert.True(Obj("FinishCamera").activeSelf);
        Assert.False(Obj("CastleWhole").activeSelf);
        // The fireworks follow one second later, and the win panel only after two more. From then
        // on Escape cannot open the pause popup, and time is frozen.
        Play("wait 1");
        Assert.True(Obj("Fireworks").activeSelf);
        Assert.False(Open("WinPanel"));
        Play("wait 2", "press Escape");
        Assert.Equal(118f, Obj("Sheep").transform.position.z, 3);
        Assert.True(Open("WinPanel"));
        Assert.False(Open("EscPopup"));
        Assert.Equal(0f, Time.timeScale);
        // The win panel shows the same time as the HUD, 9, and shows one death.
        Assert.Equal(("1", Text("Time")), (Text("WinDeaths"), Text("WinTime")));
        Assert.Equal("9", Text("WinTime"));
        Play("click WinRestartButton", "wait 0.1");
        Assert.True(Open("MenuPopup"));
    }

    [Fact]
    public void EscapePausesAndEscapeAgainWritesTheSaveAndResumes()
    {
        StartGame();
        // The sensitivity slider is moved while the game is paused. The save read back after the
        // second Escape holds CamSens 2.
        Play("press Escape", "slider EscSensSlider 2");
        float z = Hero.z;
        Play("wait 1");
        // With timeScale at 0, a full second does not move the hero along z at all.
        Assert.Equal((0f, z), (Time.timeScale, Hero.z));
        Assert.True(Open("EscPopup"));
        Play("press Escape");
        Assert.False(Open("EscPopup"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2f, Saves.LoadGame().CamSens);
    }

    [Fact]
    public void SensitivityScalesHowFarLookInputTurnsTheCamera()
    {
        StartGame();
        var camera = Get<ExampleCharacterCamera>("GameCamera");
        Play("axis Mouse X 30", "wait 0.02", "axis Mouse X 0");
        // A 30 degree look input leaves the planar direction's z at cos 30° ≈ 0.866.
        Assert.Equal(0.866f, camera.PlanarDirection.z, 3);
        // At sensitivity 2 the same 30 degree input turns the view 60 degrees more, 90 in all, so
        // z falls to cos 90° = 0.
        Play("press Escape", "slider EscSensSlider 2", "press Escape", "axis Mouse X 30", "wait 0.02", "axis Mouse X 0");
        Assert.Equal(0f, camera.PlanarDirection.z, 3);
    }

    [Fact]
    public void SettingsChangeTheMixerAndMuteAndSurviveARestart()
    {
        // Music 0.2 maps to -28 dB, and sound 0 maps to -40 dB. The mute button hides its image
        // while the music is muted.
        Play("slider MenuSensSlider 3", "slider MenuMusicSlider 0.2", "slider MenuSoundSlider 0", "click MenuMusicMute");
        Assert.Equal((3f, -28f, -40f), (DataSaver.GetCamSens(), MixerDb("MusicVolume"), MixerDb("SfxVolume")));
        Assert.True(Music.mute);
        Assert.False(Get<Image>("MenuMusicMute").enabled);
        // NewProcess and a second Level.Load stand for quitting and relaunching, so the values
        // below must come back from the save.
        NewProcess();
        Level.Load();
        Assert.True(Music.mute);
        Assert.Equal(-28f, MixerDb("MusicVolume"));
        Assert.Equal(0.2f, Get<Slider>("MenuMusicSlider").value);
        // The pause menu's sensitivity slider picks up the value set in the main menu.
        Assert.Equal(3f, Get<Slider>("EscSensSlider").value);
        Assert.False(Get<Image>("MenuMusicMute").enabled);
        Play("click MenuMusicMute");
        Assert.False(Music.mute);
    }

    [Fact]
    public void SettingsRestartReloadsTheLevelWithOneAudioManagerAndNoDoubleHandlers()
    {
        // The manager taken before the restart must be the only one after it. A hazard death must
        // still cost exactly one life (4 after the checkpoint, then 3), which doubled handlers
        // would break.
        var manager = AudioManager.Instance;
        StartGame();
        Play("press Escape", "click EscRestartButton", "wait 0.1");
        Assert.True(Open("MenuPopup"));
        Assert.Equal(("MenuTheme", 0f), (Music.clip.name, Time.timeScale));
        Assert.Same(manager, Host.FindAll<AudioManager>().Single());
        StartGame();
        Play("wait 5");
        Assert.Equal("3", Text("Lives"));
        Assert.DoesNotContain("duplicate subscription", Log.ToString());
    }

    [Fact]
    public void QuitButtonQuits()
    {
        Play("click QuitButton");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ButtonKeysClickAndLabelTheirKey()
    {
        ButtonUI button = null;
        Host.Build(() =>
        {
            // This button is built outside the level and keyed to Escape. Its label reads "Esc",
            // Escape clicks it once and Space does not, and once it is not interactable Escape
            // does nothing.
            var go = new GameObject("Back", typeof(RectTransform));
            button = go.AddComponent<ButtonUI>().With("_keyboardKey", KeyCode.Escape).With("_keyText", go.AddComponent<TextMeshProUGUI>());
        });
        int clicks = 0;
        button.OnClick += () => clicks++;
        Assert.Equal("Esc", Get<TextMeshProUGUI>("Back").text);
        Play("press Escape", "press Space");
        Assert.Equal(1, clicks);
        button.SetInteractable(false);
        Play("press Escape");
        Assert.Equal(1, clicks);
        // During the cutscene the skip button is labelled "Space", and Space skips it.
        Play("click PlayButton");
        Assert.Equal("Space", Text("SkipButtonKey"));
        Play("press Space");
        Assert.True(Get<Camera>("GameCamera").enabled);
        Play("press Return", "wait 0.1");
        Assert.Equal(("GameTheme", true), (Music.clip.name, Music.isPlaying));
    }

    [Fact]
    public void PopupsFadeInUnscaledTimeAndTakeNoClicksWhileClosed()
    {
        // The menu fades in although timeScale is 0, so popups animate in unscaled time. It is
        // below half alpha at launch and fully visible 0.5 seconds later.
        var menu = Get<CanvasGroup>("MenuPopup");
        Assert.True(menu.alpha < 0.5f);
        Play("wait 0.5");
        Assert.Equal(1f, menu.alpha);
        // Pointer.Click gives false on a button whose popup is closed, so nothing under it reacts.
        Assert.False(Pointer.Click(Obj("LoseRestartButton")));
        Play("click PlayButton", "wait 0.5");
        Assert.Equal(0f, menu.alpha);
        Assert.False(Pointer.Click(Obj("MenuExitButton")));
        Assert.False(Host.QuitRequested);
        var lose = Get<PopUpUI>("LosePopup");
        // Show followed at once by Hide ends fully transparent, and the popup still refuses
        // clicks.
        lose.Show(true);
        lose.Hide();
        Play("wait 0.5");
        Assert.Equal(0f, Get<CanvasGroup>("LosePopup").alpha);
        Assert.False(Pointer.Click(Obj("LoseRestartButton")));
    }

    [Fact]
    public void AnimatorsMoveTheirObjectsOverTime()
    {
        var play = Obj("PlayButton").transform;
        Play("wait 0.4");
        // The PlayButton scale animator also runs in unscaled time and grows past 1.02 within 0.4
        // seconds. RestartAnimation snaps it back to 1.
        Assert.True(play.localScale.x > 1.02f);
        Get<UIScaleAnimator>("PlayButton").RestartAnimation();
        Assert.Equal(1f, play.localScale.x);
        bool bannerDone = false;
        Get<UIPositionAnimator>("HudBanner").OnCompleteAnimation += () => bannerDone = true;
        // At the identity rotation up.y × forward.z is 1, so a product below 0.999 shows that each
        // of these objects has turned within 0.3 seconds.
        var turning = new[] { "SkipSpinner", "ShiftIcon", "Coin", "Windmill" }.Select(n => Obj(n).transform).ToArray();
        Play("click PlayButton", "wait 0.3");
        Assert.All(turning, t => Assert.True(t.up.y * t.forward.z < 0.999f, t.name));
        Play("wait 1");
        // The HUD banner finishes within 1.3 seconds of starting and comes to rest at y = 0.
        Assert.True(bannerDone);
        Assert.Equal(0f, Obj("HudBanner").transform.position.y);
    }
}
