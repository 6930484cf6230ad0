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
