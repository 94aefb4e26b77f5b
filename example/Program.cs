using System;
using UnityEngine;

/// <summary>
/// The start: loads the level and plays it from standard input until the input ends or the game
/// quits. The game's own log lines are printed as they come.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Level.Load();
        for (string line; !Host.QuitRequested && (line = Console.ReadLine()) != null;)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Commands.Run(line);
        }
        if (Host.QuitRequested) Console.WriteLine("(the game quit)");
    }
}
