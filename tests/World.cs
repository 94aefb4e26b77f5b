using System;
using System.IO;
using System.Reflection;
using Saver;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in holds global state (time, objects, events), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program: an empty world, its own data folder, no save in
/// memory, and the log captured.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _console = Console.Out;
    private readonly string _folder = Directory.CreateTempSubdirectory("runner-").FullName;

    protected World()
    {
        Application.persistentDataPath = _folder;
        NewProcess();
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(_console);
        Directory.Delete(_folder, true);
    }

    /// <summary>What a restart of the program does: the world and the save in memory are gone.</summary>
    protected static void NewProcess()
    {
        Host.Reset();
        typeof(DataSaver).GetField("_save", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Play(params string[] lines) => Array.ForEach(lines, Commands.Run);

    protected static GameObject Obj(string name) => Host.Find(name);

    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;
}
