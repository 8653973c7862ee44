using System;
using UnityEngine;

/// <summary>The start: registers the scenes, loads the first one and runs commands from standard input until EOF or quit.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host(Console.WriteLine);
        Scenes.RegisterAll();
        host.LoadScene(Scenes.Menu);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
            host.Run(line);
    }
}
