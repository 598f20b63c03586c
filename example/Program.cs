using System;
using UnityEngine;

/// <summary>
/// The example host: opens the Menu scene, then reads one command a line and prints the screen
/// after each. The game's log goes to standard error.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start();
        Console.Write(Host.Screen());
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("$ " + line);
            Console.Write(Host.Run(line));
        }
    }
}
