using System.Collections.Generic;
using System.Linq;
using Audio;
using Data;
using Destroyable;
using Enums;
using KinematicCharacterController;
using KinematicCharacterController.Examples;
using TMPro;
using Triggers;
using UI;
using UI.Animation;
using UI.Game;
using UI.Popups;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The level scene, built in code as the scene file would hold it: every behaviour placed and its
/// serialized fields set. The hero runs along +z: checkpoint 0, checkpoint 1, a hazard with a wall
/// behind it, a throw, the finish at the castle. Missing art is blank placeholders.
/// </summary>
public static class Level
{
    public const string SceneName = "Level";

    /// <summary>The project's mixer asset, shared by every load of the scene.</summary>
    public static readonly AudioMixer Mixer = new AudioMixer("Mixer");

    /// <summary>Registers and loads the scene, then runs its first frame, where Start runs.</summary>
    public static void Load()
    {
        SceneManager.Register(SceneName, Build);
        SceneManager.LoadScene(SceneName);
        Host.Step();
    }

    private static void Build()
    {
        var audio = Make("AudioManager");
        // The three sources are children of AudioManager; Commands.Show finds MusicSource and
        // SfxSource by these names.
        audio.AddComponent<AudioManager>()
            .With("_sounds", new[] { Sound(AudioSoundKey.MenuTheme, true, 0.8f), Sound(AudioSoundKey.GameTheme, true, 0.8f), Sound(AudioSoundKey.Lose, false, 1f), Sound(AudioSoundKey.Bee, false, 0.6f) })
            .With("_musicSource", Make("MusicSource", audio.transform).AddComponent<AudioSource>())
            .With("_sfxSource", Make("SfxSource", audio.transform).AddComponent<AudioSource>())
            .With("_sfxLoopSource", Make("SfxLoopSource", audio.transform).AddComponent<AudioSource>())
            .With("_mixer", Mixer);

        var gameCamera = Make("GameCamera", null, new Vector3(0f, 3f, -6f));
        var camera = gameCamera.AddComponent<Camera>();
        // The game camera starts disabled while the tutor camera is enabled; the lose camera's
        // object starts inactive.
        camera.enabled = false;
        var characterCamera = gameCamera.AddComponent<ExampleCharacterCamera>();
        var tutorCamera = Make("TutorCamera", null, new Vector3(0f, 10f, -10f)).AddComponent<Camera>();
        var loseCamera = Make("LoseCamera", null, new Vector3(0f, 20f, 0f), false).AddComponent<Camera>();

        var player = Hero(characterCamera);
        // Checkpoint 0 respawns at z 0 with its trigger at z 3, just ahead of the start;
        // checkpoint 1 respawns at z 30, inside its own trigger, which spans z 29 to 31.
        var checkpoints = new List<Checkpoint> { Checkpoint(0, 0f, 3f), Checkpoint(1, 30f, 30f) };
        // The hazard box spans z 49 to 51 and the wall (z 53, 1 deep) spans 52.5 to 53.5, leaving
        // a 1.5 gap. The hero's 10-unit blast box reaches the wall from z 47.5 on (53 - 5 - 0.5),
        // so it does so from anywhere in the hazard.
        Trigger<Hazard>("Hazard", 50f, new Vector3(4f, 4f, 2f));
        Wall(53f);
        // The throw trigger spans z 69 to 71 and aims at the target at z 95; the finish trigger at
        // z 110 lies beyond it, before the castle at z 130.
        Trigger<ThrowTrigger>("Throw", 70f, new Vector3(20f, 4f, 2f)).With("_target", Make("ThrowTarget", null, new Vector3(0f, 0f, 95f)).transform);
        Trigger<FinishTrigger>("Finish", 110f, new Vector3(20f, 4f, 2f));
        Castle(gameCamera.transform);
        Make("Coin", null, new Vector3(0f, 1f, 20f)).AddComponent<SelfRotation>().Speed = 90f;
        var windmill = Make("Windmill", null, new Vector3(8f, 0f, 40f)).AddComponent<Demo_TurningAround>();
        windmill.rotSpeed_Z = 45f;

        var tutor = Make("Tutor").AddComponent<Tutor>();
        tutor.With("_source", tutor.gameObject.AddComponent<AudioSource>()).With("_pairs", new List<SoundPair>
        {
            new SoundPair { clip = new AudioClip("Tutorial1"), length = 1.5f },
            new SoundPair { clip = new AudioClip("Tutorial2"), length = 2f },
        });

        var canvas = UI("Canvas", null);
        var gameUI = canvas.AddComponent<GameUI>();
        var hud = UI("Hud", canvas.transform);
        var countdownSlider = Slider("CountdownSlider", hud.transform);
        countdownSlider.gameObject.SetActive(false);
        var timerUI = hud.AddComponent<TimerUI>().With("_uiSlider", countdownSlider).With("_text", Text("Countdown", hud.transform, ""));
        var shift = UI("ShiftBar", hud.transform);
        var fill = UI("ShiftFill", shift.transform).AddComponent<Image>();
        fill.rectTransform.rect = new Rect(0f, 0f, 200f, 20f);
        var shiftSlider = shift.AddComponent<CustomSlider>().With("_FilledImage", fill).With("_FollowImage", UI("ShiftMarker", shift.transform).AddComponent<Image>());
        shiftSlider._currentValue = 1f;
        UI("ShiftIcon", shift.transform).AddComponent<UIUpdateRotator>();
        var banner = UI("HudBanner", hud.transform, new Vector3(0f, -100f, 0f));
        banner.AddComponent<UIPositionAnimator>().With("_uiElement", banner.transform).With("_targetTransform", UI("HudBannerTarget", hud.transform).transform)
            .With("_y", true).With("_startOnAwake", true);

        // Space is the skip key; only buttons given a key get a key label.
        var skip = Button("SkipButton", canvas.transform, KeyCode.Space);
        skip.gameObject.SetActive(false);
        var spinner = UI("SkipSpinner", skip.transform);
        spinner.AddComponent<UIRotateAnimator>().With("_uiElement", spinner.transform).With("_targetRotate", new Vector3(0f, 0f, -360f))
            .With("_loops", -1).With("_loopType", DG.Tweening.LoopType.Incremental).With("_startOnAwake", true);

        // The start menu has no restart button; the Esc popup does.
        var menu = Settings("Menu", canvas.transform, false);
        var play = Button("PlayButton", menu.transform);
        play.gameObject.AddComponent<UIScaleAnimator>().With("_uiElement", play.transform).With("_targetScale", new Vector3(1.1f, 1.1f, 1f))
            .With("_loops", -1).With("_loopType", DG.Tweening.LoopType.Yoyo).With("_startOnAwake", true);
        var escape = Settings("Esc", canvas.transform, true);
        var lose = Popup("LosePopup", canvas.transform);
        var winPopup = Popup("WinPanel", canvas.transform);
        var win = winPopup.gameObject.AddComponent<WinUI>()
            .With("_countCurrentLives", Text("WinDeaths", winPopup.transform, "")).With("_time", Text("WinTime", winPopup.transform, ""))
            .With("_winPopup", winPopup).With("_restartBtn", Button("WinRestartButton", winPopup.transform)).With("_quitBtn", Button("WinQuitButton", winPopup.transform));
        var version = UI("VersionLabel", canvas.transform);
        version.AddComponent<DisplayBuildVersion>().With("_versionText", version.AddComponent<TextMeshProUGUI>());

        // The lives text starts at 3, the same as _countStartLives given to Game below.
        gameUI.With("_countCurrentLives", Text("Lives", hud.transform, "3")).With("_time", Text("Time", hud.transform, "0"))
            .With("_gameUi", hud.AddComponent<CanvasGroup>()).With("_escPopup", escape).With("_menuPopup", menu).With("_losePopup", lose)
            .With("_win", win).With("_shiftSlider", shiftSlider).With("_restartBtn1", Button("LoseRestartButton", lose.transform))
            .With("_skipCutscene", skip).With("_startPlay", play).With("_quitBtn", Button("QuitButton", hud.transform));

        // Made last, so every object and component handed to it already exists.
        Make("Game").AddComponent<Game>().With("_gameUI", gameUI).With("_player", player).With("_respawnPoints", checkpoints)
            .With("_timerUI", timerUI).With("_tutor", tutor).With("_timerSeconds", 20).With("_camera", camera)
            .With("_cameraTutor", tutorCamera).With("_cameraLose", loseCamera).With("_countStartLives", 3).With("_secondsAfterDie", 2f);
    }

    private static Player Hero(ExampleCharacterCamera characterCamera)
    {
        // Commands.Show finds the hero by the name Hero.
        var hero = Make("Hero");
        var motor = hero.AddComponent<KinematicCharacterMotor>();
        motor.enabled = false;
        var controller = hero.AddComponent<ExampleCharacterController>()
            .With("Motor", motor).With("CameraFollowPoint", hero.transform).With("MeshRoot", Make("HeroMesh", hero.transform).transform);
        // The first box is the hero's solid body; the second is a 10-unit trigger, off at start,
        // handed to PlayerExplosion as its _trigger.
        hero.AddComponent<BoxCollider>();
        var blast = hero.AddComponent<BoxCollider>();
        blast.isTrigger = true;
        blast.enabled = false;
        blast.size = new Vector3(10f, 10f, 10f);
        var animator = hero.AddComponent<Animator>();
        animator.enabled = false;
        return hero.AddComponent<Player>().With("_kcm", motor).With("_characterController", controller).With("_camera", characterCamera)
            .With("_explodeFX", Make("Explosion", hero.transform, default, false)).With("_explodeTrigger", hero.AddComponent<PlayerExplosion>().With("_trigger", blast))
            .With("_animator", animator).With("_trailFX", Make("Trail", hero.transform, default, false)).With("_tail", Make("Tail", hero.transform))
            .With("_clips", new List<AudioClip> { new AudioClip("Respawn1"), new AudioClip("Respawn2") }).With("_throwDuration", 1.5f).With("_throwY", 8f);
    }

    /// <summary>
    /// Each checkpoint trigger is 20 wide, 4 high and 2 deep, across the track along x.
    /// </summary>
    private static Checkpoint Checkpoint(int id, float pointZ, float triggerZ) =>
        Trigger<Checkpoint>("Checkpoint" + id, triggerZ, new Vector3(20f, 4f, 2f))
            .With("_id", id).With("_point", Make("RespawnPoint" + id, null, new Vector3(0f, 0f, pointZ)).transform);

    private static T Trigger<T>(string name, float z, Vector3 size) where T : MonoBehaviour
    {
        var go = Make(name, null, new Vector3(0f, 0f, z));
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go.AddComponent<T>();
    }

    private static void Wall(float z)
    {
        var wall = Make("Wall", null, new Vector3(0f, 0f, z));
        wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
        var destroyable = wall.AddComponent<DestroyableWall>();
        // Six stages, each in its own field _objects0 to _objects5 as a one-item list; only stage
        // 0 starts active.
        for (int i = 0; i < 6; i++)
        {
            destroyable.With("_objects" + i, new List<GameObject> { Make("WallStage" + i, wall.transform, default, i == 0) });
        }
    }

    private static void Castle(Transform playerView)
    {
        var castle = Make("Castle", null, new Vector3(0f, 0f, 130f));
        var fanfare = castle.AddComponent<AudioSource>();
        fanfare.clip = new AudioClip("Fanfare");
        var finishCamera = Make("FinishCamera", null, new Vector3(0f, 8f, 100f), false);
        finishCamera.AddComponent<Camera>();
        // Sheep starts at z 140, past the castle; its finish pose (z 118) sits 3 units beyond the
        // camera's pose (z 115), both 5 up.
        castle.AddComponent<FinishCastle>().With("_castle", castle).With("_ovec", Make("Sheep", null, new Vector3(0f, 0f, 140f)).transform)
            .With("_camera", finishCamera.transform).With("_cameraPlayer", playerView)
            .With("_cameraFinishPos", Make("FinishCameraPose", null, new Vector3(0f, 5f, 115f)).transform)
            .With("_ovecFinishPos", Make("SheepFinishPose", null, new Vector3(0f, 5f, 118f)).transform)
            .With("_throwCamDuration", 1f).With("_throwToCamDuration", 1f).With("_ovecStartThrow", 1.5f).With("_audioSource", fanfare)
            .With("_objectDestroy", new List<GameObject> { Make("CastleWhole", castle.transform) })
            .With("_objectAfterDestroy", new List<ParticleEnableSequence>
            {
                new ParticleEnableSequence { _particle = Make("Smoke", castle.transform, default, false), _time = 0.2f },
                new ParticleEnableSequence { _particle = Make("Fireworks", castle.transform, default, false), _time = 0.6f },
            });
    }

    private static SettingsPopUpUI Settings(string prefix, Transform parent, bool withRestart)
    {
        var popup = Popup(prefix + "Popup", parent);
        var t = popup.transform;
        var sensitivity = Slider(prefix + "SensSlider", t);
        // Sensitivity ranges from 0.1 to 5; the music and sound sliders keep their defaults.
        sensitivity.minValue = 0.1f;
        sensitivity.maxValue = 5f;
        var settings = popup.gameObject.AddComponent<SettingsPopUpUI>().With("_popUpUI", popup).With("_settingsSliderSens", sensitivity)
            .With("_settingsExitBtn", Button(prefix + "ExitButton", t))
            .With("_audioControl", UI(prefix + "Audio", t).AddComponent<UIAudioControl>()
                .With("_musicSlider", Slider(prefix + "MusicSlider", t)).With("_sfxSlider", Slider(prefix + "SoundSlider", t))
                .With("_musicBtn", Button(prefix + "MusicMute", t)).With("_sfxBtn", Button(prefix + "SoundMute", t)));
        return withRestart ? settings.With("_resetFromStartBtn", Button(prefix + "RestartButton", t)) : settings;
    }

    private static PopUpUI Popup(string name, Transform parent) => UI(name, parent).AddComponent<PopUpUI>();

    private static ButtonUI Button(string name, Transform parent, KeyCode key = KeyCode.None)
    {
        var go = UI(name, parent);
        var button = go.AddComponent<ButtonUI>().With("_Icon", go.AddComponent<Image>()).With("_keyboardKey", key);
        // _keyText is left unset when no key is bound.
        return key == KeyCode.None ? button : button.With("_keyText", Text(name + "Key", go.transform, ""));
    }

    private static Slider Slider(string name, Transform parent) => UI(name, parent).AddComponent<Slider>();

    private static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = UI(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Each clip is named after its key, such as GameTheme; only the two themes are music.
    /// </summary>
    private static AudioManager.Sound Sound(AudioSoundKey key, bool isMusic, float volume) =>
        new AudioManager.Sound { Key = key, Clip = new AudioClip(key.ToString()), IsMusic = isMusic, Volume = volume };

    /// <summary>
    /// UI objects get a RectTransform when made and always start active; callers hide them
    /// afterwards.
    /// </summary>
    private static GameObject UI(string name, Transform parent, Vector3 position = default) =>
        Make(name, parent, position, true, typeof(RectTransform));

    /// <summary>
    /// The parent is set before the position, and position is in world space, so the given
    /// coordinates are world ones whatever the parent: HudBanner at y -100 is not offset from the
    /// Hud.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, Vector3 position = default, bool active = true, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }
}
