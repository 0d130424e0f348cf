using System;
using UnityEngine;

/// <summary>
/// Runs the game with typed touches, one command a line; after each one frame runs and the screen
/// is printed. `leave` or the end of input leaves the app; Application.Quit ends it too.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        Console.Write(Game.Execute(""));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "leave")
            Console.Write(Game.Execute(line));
        if (!Engine.QuitRequested) Engine.LeaveApp();
    }
}
