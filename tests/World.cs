using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for one test: the scene the start builds, on its own temporary prefs file, driven
/// with the start's typed commands.
/// </summary>
public sealed class World : IDisposable
{
    public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "pool-test-" + Guid.NewGuid() + ".txt");

    /// <summary>Starts the game; with a name, the player has already picked an avatar on an earlier start;
    /// prefs are more saved lines (key=value, one a line) as an earlier run left them.</summary>
    public World(string savedName = "ANNA", string prefs = "")
    {
        File.WriteAllText(PrefsPath, (savedName != null ? "avatarName=" + savedName + "\navatarSpriteIdx=0\n" : "") + prefs);
        Restart();
    }

    /// <summary>Quits and starts again on the same prefs file.</summary>
    public void Restart()
    {
        Program.Start(PrefsPath);
        Run("wait 3");
    }

    /// <summary>Runs the commands and returns all they printed; fails on an exception inside the game.</summary>
    public string Run(params string[] commands)
    {
        string output = string.Concat(commands.Select(Program.Execute));
        Assert.Empty(Host.Errors);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    public void Dispose()
    {
        File.Delete(PrefsPath);
    }
}
