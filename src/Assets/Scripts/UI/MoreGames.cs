/*
 * Reads moregames.csv from StreamingAssets line by line in Start. OpenURL then opens the line at
 * the given zero-based index as a URL.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MoreGames : PopupWindow
{
    private List<string> _urls;

    void Start()
    {
        var source = Path.Combine(Application.streamingAssetsPath, "moregames.csv");
        _urls = new List<string>(File.ReadAllLines(source));
    }

    public void OpenURL(int index)
    {
        Application.OpenURL(_urls[index]);
    }
}
