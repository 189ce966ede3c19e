// The host's entry point: starts the game as the engine would, then plays it from the terminal.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host host = new Host(GameSetup.Default());
        host.Run(Host.FramesPerCommand);
        Console.WriteLine(host.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!host.Command(line))
            {
                break;
            }
            Console.WriteLine(host.Screen());
        }
    }
}
