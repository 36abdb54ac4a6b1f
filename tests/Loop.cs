using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Each test owns the one window and GL context of its thread, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Engine.Tests;

/// <summary>
/// Runs a Core made as Program.Main makes it through a number of updates of its own loop.
/// </summary>
internal static class Loop
{
    /// <summary>
    /// Calls onUpdate with the update's number and frame time from the UpdateFrame event, which
    /// Core raises after polling input and before updating the Workspace, then exits.
    /// </summary>
    public static Core Run(int updates, Action<Core>? setup = null, Action<int, double>? onUpdate = null)
    {
        var core = NewCore();
        setup?.Invoke(core);
        int count = 0;
        core.UpdateFrame += (_, e) =>
        {
            // The loop may still run updates that were due before it saw the exit.
            if (count == updates) return;
            onUpdate?.Invoke(count, e.Time);
            if (++count == updates) core.Exit();
        };
        core.Run(60.0);
        core.Dispose();
        return core;
    }

    /// <summary>
    /// Makes the Core, and with it the GL context, in the test output folder that holds Assets.
    /// </summary>
    public static Core NewCore()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        return new Core(800, 600, "Test");
    }

    /// <summary>
    /// Drives the X keyboard and mouse with Debian's xdotool.
    /// </summary>
    public static void Xdotool(string args) => Process.Start("xdotool", args).WaitForExit();
}
