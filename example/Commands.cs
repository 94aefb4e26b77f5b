using System;
using System.Globalization;
using System.Linq;
using Audio;
using TMPro;
using UI.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the level from typed commands, one a line; see the README for the list.
/// </summary>
public static class Commands
{
    private const string Usage =
        "commands: press KEY | hold KEY | release KEY | axis NAME VALUE | click NAME | slider NAME VALUE | wait SECONDS | show";

    public static void Run(string line)
    {
        // Repeated spaces give no empty words; a blank line, or one whose first word starts with
        // #, does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string argument = string.Join(" ", words.Skip(1));
        // The words between the command and the last one: "axis Horizontal 0.5" gives name
        // Horizontal and number 0.5.
        string name = string.Join(" ", words.Skip(1).SkipLast(1));
        // Invariant culture, so a dot is the decimal mark on any machine. A last word that is not
        // a number gives NaN, which fails every number guard and falls through to the usage
        // message.
        float number = float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN;
        switch (words[0])
        {
            // Held through one step, then released, so the press and the release fall in different
            // frames.
            case "press" when Key(argument, out var key):
                Input.PressKey(key);
                Host.Step();
                Input.ReleaseKey(key);
                break;
            case "hold" when Key(argument, out var key):
                Input.PressKey(key);
                break;
            case "release" when Key(argument, out var key):
                Input.ReleaseKey(key);
                break;
            case "axis" when !float.IsNaN(number):
                Input.SetAxis(name, number);
                break;
            case "click" when Host.Find(argument) != null:
                if (!Pointer.Click(Host.Find(argument))) Console.WriteLine($"({argument} takes no click now)");
                Host.Step();
                break;
            case "slider" when !float.IsNaN(number) && Host.Find(name)?.GetComponent<Slider>() != null:
                Host.Find(name).GetComponent<Slider>().value = number;
                Host.Step();
                break;
            case "wait" when !float.IsNaN(number):
                Host.Run(number);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"(not understood: {line.Trim()}) {Usage}");
                break;
        }
    }

    private static bool Key(string name, out KeyCode key) => System.Enum.TryParse(name, true, out key) && key != KeyCode.None;

    /// <summary>What a player would see and hear now.</summary>
    private static void Show()
    {
        var texts = Host.FindAll<TextMeshProUGUI>().Where(t => t.enabled && Visible(t.transform)).Select(t => $"{t.name}={t.text}");
        Console.WriteLine("texts: " + string.Join(" | ", texts));
        Console.WriteLine("popups open: " + string.Join(", ", Host.FindAll<PopUpUI>().Where(p => !p.IsClosed).Select(p => p.name)));
        Console.WriteLine("camera: " + string.Join(", ", Host.FindAll<Camera>().Where(c => c.enabled).Select(c => c.name)));
        var hero = Host.Find("Hero");
        Console.WriteLine($"hero: {hero.transform.position} {(hero.GetComponent<Player>().IsAlive ? "alive" : "not alive")}");
        var manager = AudioManager.Instance;
        Level.Mixer.GetFloat(manager.musicVolumeParameterName, out var musicDb);
        Level.Mixer.GetFloat(manager.sfxVolumeParameterName, out var soundDb);
        var music = Host.Find("MusicSource").GetComponent<AudioSource>();
        var sound = Host.Find("SfxSource").GetComponent<AudioSource>();
        Console.WriteLine($"music: {(music.isPlaying ? music.clip.name : "none")}{(music.mute ? " (muted)" : "")} at {musicDb:0.#} dB; " +
                          $"last sound: {sound.LastPlayed?.name ?? "none"}{(sound.mute ? " (muted)" : "")} at {soundDb:0.#} dB");
        Console.WriteLine($"time scale {Time.timeScale}, cursor {Cursor.lockState}");
    }

    private static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            // A missing CanvasGroup gives null, and null <= 0 is false, so only a group at alpha 0
            // or below, on the object or a parent, hides it.
            if (t.GetComponent<CanvasGroup>()?.alpha <= 0f) return false;
        }
        return true;
    }
}
