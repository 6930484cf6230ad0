using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the built example host as a process of its own, with a fresh save folder.</summary>
public class Run
{
    public string Out, Err, DataPath;

    public static Run Game(string commands, string prefs = null, string lang = "en_US.UTF-8")
    {
        var run = new Run { DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")) };
        Directory.CreateDirectory(run.DataPath);
        if (prefs != null) File.WriteAllText(Path.Combine(run.DataPath, "prefs.txt"), prefs);
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = run.DataPath;
        info.Environment["LANG"] = lang;
        using Process p = Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        try { p.StandardInput.Write(commands); p.StandardInput.Close(); }
        catch (IOException) { } // the game quit before reading all commands
        run.Out = p.StandardOutput.ReadToEnd();
        run.Err = err.Result;
        p.WaitForExit();
        return run;
    }

    /// <summary>The saved value of key in prefs.txt, or null.</summary>
    public string Pref(string key)
    {
        string file = Path.Combine(DataPath, "prefs.txt");
        if (!File.Exists(file)) return null;
        return File.ReadAllLines(file).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }
}

/// <summary>In-process: the game's own scenes, driven frame by frame in the test's process.</summary>
public static class Scene
{
    /// <summary>The GameScene lobby, with saved values in a new folder; loads the first scene once per process.</summary>
    public static UIManager Lobby()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        UnityEngine.PlayerPrefs.Reload();
        if (Global.global == null) { UnityEngine.EngineHost.Start("Loading"); UnityEngine.EngineHost.RunSeconds(2.5f); }
        else { UnityEngine.EngineHost.Start("GameScene"); UnityEngine.EngineHost.Frame(); }
        return UIManager.uiManager;
    }

    /// <summary>The lobby, then these buttons clicked, a frame after each.</summary>
    public static void Lobby(params string[] buttons)
    {
        Lobby();
        foreach (string button in buttons)
        {
            UnityEngine.GameObject.Find(button).SendMessage("OnClick");
            UnityEngine.EngineHost.Frame();
        }
    }
}
