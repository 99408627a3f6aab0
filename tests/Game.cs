using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the engine stand-in as the player does, with its own HOME (no saved profiles) and its
// own output; Dispose ends it so the next test starts anew.
public sealed class Game : IDisposable
{
    /// <summary>
    /// Found once, searching upwards from the test binaries.
    /// </summary>
    public static readonly string Root = FindRoot();
    public readonly StringWriter Output = new StringWriter();

    public Game(string scene = "Main", string dataPath = null, string profiles = null)
    {
        // A fresh HOME for each game, so profiles from an earlier test are never seen.
        string home = Directory.CreateTempSubdirectory("game-home").FullName;
        Environment.SetEnvironmentVariable("HOME", home);
        if (profiles != null)
        {
            // ProfilesFile is read after HOME changes, so the file goes into the new home.
            Directory.CreateDirectory(Path.GetDirectoryName(ProfilesFile));
            File.WriteAllText(ProfilesFile, profiles);
        }
        Start(scene, dataPath);
    }

    public void Start(string scene, string dataPath = null)
    {
        Host.Out = Output;
        Host.Start(dataPath ?? Path.Combine(Root, "src", "Assets"), Path.Combine(Root, "example", "Scenes"), scene);
    }

    // A new start of the program: only the saved profiles file is carried over.
    public static Game Restart(Game game)
    {
        // Read before the new game sets a fresh HOME, after which ProfilesFile points into that.
        string saved = File.ReadAllText(ProfilesFile);
        game.Dispose();
        return new Game(profiles: saved);
    }

    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Execute(line);
        }
    }

    public bool Active(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public T Get<T>(string path) where T : Component
    {
        return Host.Find(path).GetComponent<T>();
    }

    public static string ProfilesFile => Path.Combine(Application.persistentDataPath, "profiles.json");

    public void Dispose()
    {
        Host.Shutdown();
        // Output goes back to the console once the game is over.
        Host.Out = Console.Out;
    }

    private static string FindRoot()
    {
        // Walks up from the test binaries to the first folder holding src/Assets; throws if there
        // is none.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
            {
                return dir.FullName;
            }
        }
        throw new DirectoryNotFoundException("src/Assets");
    }
}
