using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using LocalServer;

/// <summary>
/// The game run as the start runs it (the player program, from the Start scene up to the title),
/// in its own process so that every run begins with the game's statics fresh, against a server
/// stand-in of the test's own and a fresh GAME_DATA_DIR. A run takes the typed commands and gives
/// back what the start printed.
/// </summary>
public sealed class GameProcess : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
    public readonly GameServer Server;
    public string Output { get; private set; }
    public string Log { get; private set; }

    /// <summary>A run against the seed in data/, or against a copy of it that <paramref name="seed"/> edits.</summary>
    public GameProcess(Action<JsonObject> seed = null)
    {
        Directory.CreateDirectory(Dir);
        string seedPath = null;
        if (seed != null)
        {
            JsonObject json = JsonNode.Parse(File.ReadAllText(Path.Combine(GameServer.DataFolder(), "server-seed.json"))).AsObject();
            seed(json);
            seedPath = Path.Combine(Dir, "server-seed.json");
            File.WriteAllText(seedPath, json.ToJsonString());
        }
        Server = new GameServer(seedPath);
        Server.Start();
    }

    /// <summary>Runs the game with these commands (a quit is added); the game's data stays for the next run.</summary>
    public string Run(params string[] commands)
    {
        string script = Path.Combine(Dir, "commands.txt");
        List<string> lines = new List<string>(commands) { "quit" };
        File.WriteAllLines(script, lines);
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.ArgumentList.Add(script);
        info.Environment["GAME_DATA_DIR"] = Path.Combine(Dir, "userdata");
        info.Environment["GAME_SERVER_URL"] = Server.BaseUrl;
        using (Process process = Process.Start(info))
        {
            System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
            Output = process.StandardOutput.ReadToEnd();
            Log = error.Result;
            process.WaitForExit();
        }
        return Output;
    }

    /// <summary>The path of a file the game keeps under persistentDataPath.</summary>
    public string DataFile(string name) { return Path.Combine(Dir, "userdata", name); }

    public void Dispose()
    {
        Server.Dispose();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
