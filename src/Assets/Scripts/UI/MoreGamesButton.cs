/*
 * When moregames.csv is absent from StreamingAssets, disables this object's button and resizes its
 * image to native size.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesButton : MonoBehaviour
{
    void Awake()
    {
        var source = Path.Combine(Application.streamingAssetsPath, "moregames.csv");
        if (!File.Exists(source))
        {
            var button = GetComponent<Button>();
            button.interactable = false;
            GetComponent<Image>().SetNativeSize();
        }
    }
}
