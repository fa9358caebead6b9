// The start's boot: the server's stand-in on this machine, the scene table, the first scene, and the
// frames until the title is up. The tests boot the same way.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using LocalServer;

public static class Boot
{
    /// <summary>Starts the game server's stand-in on a loopback port and points the game at it;
    /// none when GAME_SERVER_URL already names a server (as the tests' own).</summary>
    public static GameServer StartServer()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) return null;
        GameServer server = new GameServer();
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        server.Start(string.IsNullOrEmpty(port) ? 0 : int.Parse(port));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
        return server;
    }

    /// <summary>Loads the Start scene and runs frames until the Title scene is up (at most 600).</summary>
    public static void Start()
    {
        SceneTable.Register();
        EngineHost.LoadNow("Start");
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "Title"; i++) EngineHost.RunFrames(1);
        EngineHost.RunFrames(10);
    }
}
