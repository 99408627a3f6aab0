// The player: does Unity's part for the game in src/ (loads the first scene, runs frames, reads one action a line).
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game from the console: it finds the project root, starts the host in a scene, then
/// passes each input line to the host as an action.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        // Searches upward from the working directory first, then from the executable's folder; the
        // working directory wins when both find a root.
        string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
        if (root == null)
        {
            Console.Error.WriteLine("No folder with src/Assets found above " + Directory.GetCurrentDirectory());
            return 1;
        }
        // example/Scenes under the root is used when it exists; otherwise a Scenes folder beside
        // the executable is taken without checking it.
        string scenes = Path.Combine(root, "example", "Scenes");
        if (!Directory.Exists(scenes))
            scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
        // The first argument names the starting scene; with no arguments, "Boot" is loaded.
        Host.Start(Path.Combine(root, "src", "Assets"), scenes, args.Length > 0 ? args[0] : "Boot");
        string line;
        // The empty body leaves all work to the condition: it stops on a quit request, at end of
        // input (ReadLine gives null), or when Execute returns false.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null && Host.Execute(line))
        {
        }
        Host.Shutdown();
        return 0;
    }

    /// <summary>
    /// Walks dir.Parent up to the filesystem root and returns the first directory holding
    /// src/Assets, or null if none does.
    /// </summary>
    private static string FindRoot(string start)
    {
        for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                return dir.FullName;
        }
        return null;
    }
}
