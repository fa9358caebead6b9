// The start: runs the game as the engine would, from the first scene ("Start"), then reads typed
// commands from standard input or from the file named on the command line (DESIGN.md, "The start").
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using LocalServer;

public static class Program
{
    public static int Main(string[] args)
    {
        using (GameServer server = Boot.StartServer())
        {
            Boot.Start();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
            {
                if (!Commands.Run(line, Console.Out)) { Application.Quit(); break; }
            }
            return EngineHost.Errors.Count == 0 ? 0 : 1;
        }
    }
}
