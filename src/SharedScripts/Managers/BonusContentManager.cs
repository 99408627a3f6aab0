using System;
using System.IO;
using UnityEngine;

// Saves the bonus content that StreamingAssets holds (the music tracks, the wallpapers made at each offered
// size) into the user's own music and pictures folders, in a folder named after the game.
public static class BonusContentManager
{
    public static void SaveClip(int id, string clipName)
    {
        Save(Path.Combine("Music", clipName + ".ogg"), Environment.SpecialFolder.MyMusic, clipName + ".ogg");
    }

    public static void SaveImage(int width, int height, string imageName)
    {
        string size = width + "x" + height;
        Save(Path.Combine("Wallpapers", size, imageName + ".jpg"), Environment.SpecialFolder.MyPictures, imageName + "_" + size + ".jpg");
    }

    private static void Save(string source, Environment.SpecialFolder userFolder, string fileName)
    {
        string folder = Path.Combine(Environment.GetFolderPath(userFolder, Environment.SpecialFolderOption.DoNotVerify), Application.productName);
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(Application.streamingAssetsPath, source), Path.Combine(folder, fileName), true);
        Debug.Log("Saved " + Path.Combine(folder, fileName));
    }
}
