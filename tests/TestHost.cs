using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a Host on a scene with the game's data files in a fresh temp folder, and reads what it printed.</summary>
public static class TestHost
{
    public static Host Start(string scene)
    {
        var dir = Path.Combine(Path.GetTempPath(), "goat-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        var host = new Host();
        Scenes.RegisterAll();
        UnityEngine.Random.InitState(1); // repeatable spawn positions
        host.Run("scene " + scene);
        return host;
    }

    /// <summary>Runs one command and returns the lines it printed (without the echoed command).</summary>
    public static string[] Do(this Host host, string command)
    {
        int mark = host.Lines.Count;
        host.Run(command);
        return host.Lines.Skip(mark + 1).ToArray();
    }

    /// <summary>Asserts that some line printed by the command contains each text.</summary>
    public static string[] Expect(this Host host, string command, params string[] texts)
    {
        var lines = host.Do(command);
        foreach (var t in texts)
            Assert.True(lines.Any(l => l.Contains(t)), "'" + command + "' printed no '" + t + "':\n" + string.Join("\n", lines));
        return lines;
    }

    /// <summary>Holds the keys (space-separated) for that much game time, then releases them; returns what was printed.</summary>
    public static string[] Hold(this Host host, string keys, float seconds)
    {
        int mark = host.Lines.Count;
        foreach (var k in keys.Split(' ')) host.Run("hold " + k);
        host.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        foreach (var k in keys.Split(' ')) host.Run("release " + k);
        return host.Lines.Skip(mark).ToArray();
    }

    public static Vector3 Pos(string name) => Engine.Find(name).transform.position;

    public static T Get<T>(string name) where T : Component
    {
        var go = Engine.Find(name);
        Assert.NotNull(go);
        return go.GetComponent<T>();
    }
}
