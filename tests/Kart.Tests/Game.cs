using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the example does: its levels, its commands, its output.</summary>
public abstract class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected StringWriter output = new StringWriter();

    protected Game()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + ClosedPort());
        Console.SetOut(output);
    }

    public virtual void Dispose() { Console.SetOut(console); }

    protected static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A fresh run with the given prefs on level n; one frame runs the Start messages.</summary>
    protected void Load(int level, int playerID = 0)
    {
        Commands.Start(level);
        PlayerPrefs.SetInt("playerID", playerID);
        PlayerPrefs.SetString("playerName", playerID == 0 ? "" : "Ayrton");
        Host.LoadLevel(level);
        Host.Step();
    }

    /// <summary>The race on a track (2-4) in mode 1 (demo) or 2 (practice), with a class, from the menu.</summary>
    protected string Race(int level, int mode = 2, int kartClass = 1)
    {
        Load(1, 7);
        return Choose(level, mode, kartClass);
    }

    protected string Choose(int level, int mode = 2, int kartClass = 1)
    {
        Run(mode == 1 ? "click Demo" : "click Practice", "click " + new[] { "Sepang", "ShahAlam", "Fazenda" }[level - 2],
            kartClass == 3 ? "click Pro" : "click Beginner");
        if (kartClass != 1 && kartClass != 3) PlayerPrefs.SetInt("kartClass", kartClass);
        return Run("click Start", "wait 0.06");
    }

    /// <summary>Runs commands and returns what they printed.</summary>
    protected string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) Commands.Run(line);
        return output.ToString();
    }

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}
