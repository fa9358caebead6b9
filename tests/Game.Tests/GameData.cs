using System;
using System.IO;
using UnityEngine;

/// <summary>A fresh GAME_DATA_DIR for a test, and the engine's loop set back.</summary>
public sealed class GameData : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameData()
    {
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
