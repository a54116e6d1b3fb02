using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new launch of the example's scene for each test, with its own PlayerPrefs file and the console
/// read back, where the ads and the logs are printed.
/// </summary>
public class GameTest : IDisposable
{
    protected GameScene scene;
    protected StringWriter output = new StringWriter();
    TextWriter console = Console.Out;

    public GameTest()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "cricket-test-playerprefs.json");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        File.Delete(prefs);
        Console.SetOut(TextWriter.Synchronized(output));
    }

    /// <summary>
    /// Builds the scene against host (by default a closed port: no server), before its first frame.
    /// </summary>
    protected GameScene Launch(string host = "http://127.0.0.1:9/")
    {
        PlayerLoop.Quit();
        return scene = GameScene.Build(host);
    }

    protected string[] Lines(string start)
    {
        return output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith(start)).ToArray();
    }

    protected int Count(string line)
    {
        return output.ToString().Split(line).Length - 1;
    }

    public virtual void Dispose()
    {
        PlayerLoop.Quit();
        Console.SetOut(console);
    }
}
