/*
 * Exercises the save, preference, event, slider and audio code directly, without the level. Each
 * test starts in the clean world that the World base provides. A test builds its objects inside
 * Host.Build and fills their private fields by name through With. Results are read back from the
 * objects, from the save file under Application.persistentDataPath, or from the captured log.
 * NewProcess between steps stands for a restart, so a value that survives it was read from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Audio;
using Enums;
using Saver;
using TMPro;
using TordaTra;
using UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using Event = TordaTra.Event;

/// <summary>
/// Jobs 23 to 27: the calls that nothing in the level makes.
/// </summary>
public class LibraryTests : World
{
    /// <summary>
    /// This is the file that DataSaver and Saves write and read; the tests below remove it or fill
    /// it with something that is not a save.
    /// </summary>
    private static string SavePath => Path.Combine(Application.persistentDataPath, "gamedata.save");

    [Fact]
    public void SaveIsWrittenAndLoadedByTheNextRun()
    {
        // The values cross a simulated restart, so the second InitSave must read them back from
        // the file.
        DataSaver.InitSave();
        DataSaver.AddMoneyCount(30);
        DataSaver.CamSensChange(2.5f);
        DataSaver.SaveTutorialData(4);
        NewProcess();
        DataSaver.InitSave();
        Assert.Equal(30, DataSaver.LoadMoneyCount());
        Assert.Equal(2.5f, DataSaver.GetCamSens());
        Assert.Equal(4, DataSaver.LoadTutorialData());
    }

    [Fact]
    public void SpendRefusesBelowZeroAndChangesNothing()
    {
        DataSaver.InitSave();
        DataSaver.SaveMoneyCount(30);
        // Spending more than is held fails and leaves 30. Spending exactly all of it succeeds and
        // leaves 0.
        Assert.False(DataSaver.SpendMoneyCount(50));
        Assert.Equal(30, DataSaver.LoadMoneyCount());
        Assert.True(DataSaver.SpendMoneyCount(30));
        Assert.Equal(0, DataSaver.LoadMoneyCount());
    }

    /// <summary>
    /// It is serializable like a real save and has a MoneyCount field, but it is another type, so
    /// it deserializes cleanly and is still not a save.
    /// </summary>
    [Serializable]
    public class Foreign
    {
        public int MoneyCount = 5;
    }

    [Fact]
    public void MissingBrokenOrForeignSaveGivesDefaults()
    {
        // With no file yet, loading gives the default settings, such as a music volume of 0.5.
        Assert.Equal(0.5f, Saves.LoadGame().MusicVol);
        // Text that is not a binary save also falls back to the defaults instead of throwing.
        File.WriteAllText(SavePath, "not a save");
        Assert.Equal(0, Saves.LoadGame().MoneyCount);
        // A well-formed stream of the wrong type gives the defaults too, and a message is logged.
        using (var stream = File.Create(SavePath)) new BinaryFormatter().Serialize(stream, new Foreign());
        Assert.Equal(0, Saves.LoadGame().MoneyCount);
        Assert.Contains("Unexpected type in save file", Log.ToString());
    }

    [Fact]
    public void CheatRestartClearAndDelete()
    {
        DataSaver.InitSave();
        // On a fresh save that holds 0 money, the cheat leaves exactly 10000.
        DataSaver.CheatAdd();
        Assert.Equal(10000, DataSaver.LoadMoneyCount());
        DataSaver.ClearTime();
        Assert.Equal(0f, DataSaver.LoadTime());
        // Restart leaves the saved time at 0.25, and ClearSettings resets money to 0.
        DataSaver.Restart();
        Assert.Equal(0.25f, Saves.LoadGame().Time);
        DataSaver.ClearSettings();
        Assert.Equal(0, Saves.LoadGame().MoneyCount);
        // DeleteSave removes the file itself, not just the values held in memory.
        Saves.DeleteSave();
        Assert.False(File.Exists(SavePath));
    }

    [Fact]
    public void PlayerPrefsSurviveARestartAndClear()
    {
        string folder = Application.persistentDataPath, other = Directory.CreateTempSubdirectory().FullName;
        PlayerPrefsManager.SaveString("name", "hero");
        PlayerPrefsManager.SaveInt("level", 3);
        PlayerPrefsManager.SaveFloat("volume", 7);
        // In another, empty data folder the key is absent and LoadString gives "", which shows
        // that the preferences are stored in the data folder.
        Application.persistentDataPath = other;
        Assert.Equal("", PlayerPrefsManager.LoadString("name"));
        Directory.Delete(other);
        // Back in the first folder, all three values return.
        Application.persistentDataPath = folder;
        Assert.Equal("hero", PlayerPrefsManager.LoadString("name"));
        Assert.Equal(3, PlayerPrefsManager.LoadInt("level"));
        Assert.Equal(7f, PlayerPrefsManager.LoadFloat("volume"));
        PlayerPrefsManager.ClearPrefs();
        // After ClearPrefs, a missing key gives the default passed in, here -1.
        Assert.Equal(-1, PlayerPrefsManager.LoadInt("level", -1));
    }

    [Fact]
    public void EventsCallTheLatestFirstAndLetASubscriberLeave()
    {
        var calls = new List<string>();
        var e = new Event<int>("Test");
        Action<int> once = null;
        // This handler removes itself while the event is being called.
        once = n => { calls.Add("once" + n); e -= once; };
        e += n => calls.Add("first" + n);
        e += once;
        // The later subscriber runs first (once1 before first1). Its removal mid-call does not
        // skip first1, and it does not run again on the second call.
        e.Call(1);
        e.Call(2);
        Assert.Equal(new[] { "once1", "first1", "first2" }, calls);
    }

    [Fact]
    public void DuplicateSubscriptionIsLoggedAndAddedUnknownRemovalIsIgnored()
    {
        int count = 0;
        Action handler = () => count++;
        var e = new Event("Test");
        // The same handler added twice is kept twice, so one Call counts 2 and a warning names the
        // event. Removing a handler that was never added changes nothing.
        e += handler;
        e += handler;
        e -= () => { };
        e.Call();
        Assert.Equal(2, count);
        Assert.Contains("Event duplicate subscription detected: Test", Log.ToString());
    }

    [Fact]
    public void EveryHubEventExists()
    {
        // GetValue(null) reads each public field as static, and a null value means the hub did not
        // create that event.
        foreach (var field in typeof(Zenvolio.Framework.Events.Events).GetFields())
        {
            Assert.NotNull(field.GetValue(null));
        }
    }

    [Fact]
    public void CustomSliderClampsAndFollowsAndFillingBarFills()
    {
        CustomSlider slider = null;
        Image fill = null, marker = null, bar = null;
        var sprites = new List<Sprite> { new Sprite("empty"), new Sprite("full") };
        Host.Build(() =>
        {
            fill = new GameObject("Fill", typeof(RectTransform)).AddComponent<Image>();
            fill.rectTransform.rect = new Rect(0f, 0f, 200f, 20f);
            marker = new GameObject("Marker", typeof(RectTransform)).AddComponent<Image>();
            slider = new GameObject("Slider").AddComponent<CustomSlider>().With("_FilledImage", fill).With("_FollowImage", marker)
                .With("_Text", new GameObject("Text").AddComponent<TextMeshProUGUI>()).With("_additionalText", "%").With("_FilledSprites", sprites);
            bar = new GameObject("Bar", typeof(RectTransform)).AddComponent<Image>();
            bar.gameObject.AddComponent<FillingBar>().With("_fillArea", bar);
        });
        // A quarter fills the image to 0.25 and moves the marker to 0.25 × 200 = 50 along x of the
        // fill's 200-wide rect.
        slider.SetCurrentValue(0.25f);
        Assert.Equal(0.25f, fill.fillAmount);
        Assert.Equal(50f, marker.rectTransform.localPosition.x);
        // Values outside 0 to 1 are clamped: 1.5 fills fully, and -1 reads back as 0.
        slider.SetCurrentValue(1.5f);
        Assert.Equal(1f, fill.fillAmount);
        slider.SetCurrentValue(-1f);
        Assert.Equal(0f, slider.GetCurrentValue());
        // The text gets the "%" suffix, and SetSprite picks the sprite by its index in the list.
        slider.SetText("50");
        Assert.Equal("50%", Host.Find("Text").GetComponent<TextMeshProUGUI>().text);
        slider.SetSprite(1);
        Assert.Equal("full", fill.sprite.name);
        bar.GetComponent<FillingBar>().SetFillAmount(0.3f);
        Assert.Equal(0.3f, bar.fillAmount);
    }

    [Fact]
    public void AudioManagerPlaysByKeyAndClipAndMapsVolumes()
    {
        DataSaver.InitSave();
        AudioSource music = null, sfx = null;
        var mixer = new AudioMixer("Mixer");
        Host.Build(() =>
        {
            music = new GameObject("Music").AddComponent<AudioSource>();
            sfx = new GameObject("Sfx").AddComponent<AudioSource>();
            new GameObject("Audio").AddComponent<AudioManager>().With("_musicSource", music).With("_sfxSource", sfx).With("_mixer", mixer).With("_sounds", new[]
            {
                new AudioManager.Sound { Key = AudioSoundKey.Bee, Clip = new AudioClip("Bee"), Volume = 0.6f },
                new AudioManager.Sound { Key = AudioSoundKey.GameTheme, Clip = new AudioClip("Theme"), IsMusic = true, Volume = 0.8f },
            });
        });
        var manager = AudioManager.Instance;
        manager.Init();
        // A keyed sound plays at its own volume of 0.6, and a clip passed directly plays at scale
        // 1.
        manager.PlaySfxSound(AudioSoundKey.Bee);
        Assert.Equal(("Bee", 0.6f), (sfx.LastPlayed.name, sfx.LastVolumeScale));
        manager.PlaySfxSound(new AudioClip("Respawn"));
        Assert.Equal(("Respawn", 1f), (sfx.LastPlayed.name, sfx.LastVolumeScale));
        // A music key sets the clip and volume of the music source and starts it.
        manager.PlayMusic(AudioSoundKey.GameTheme);
        Assert.True(music.isPlaying);
        Assert.Equal(("Theme", 0.8f), (music.clip.name, music.volume));
        // A key with no sound entry plays nothing, so Respawn stays the last sound, and a message
        // is logged.
        manager.PlaySfxSound(AudioSoundKey.Lose);
        Assert.Equal("Respawn", sfx.LastPlayed.name);
        Assert.Contains("Sound clip not found for key: Lose", Log.ToString());

        float Db(string parameter) => mixer.GetFloat(parameter, out var value) ? value : float.NaN;
        // Volumes map to mixer decibels: 0.5 to -10, 2 to 20 and 0.0005 to -40, the same value
        // that 0 reaches in the menu settings test.
        manager.SetMusicVolume(0.5f);
        Assert.Equal(-10f, Db("MusicVolume"));
        manager.SetSfxVolume(2f);
        Assert.Equal(20f, Db("SfxVolume"));
        manager.SetSfxVolume(0.0005f);
        Assert.Equal(-40f, Db("SfxVolume"));
    }
}
