/*
 * Pages through a list of sprites one at a time, with a localized caption whose key follows the
 * picture's position; stepping past either end wraps around.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GalleryWindow : MonoBehaviour
{
    public Image ImageView;
    public LocalizedText TextView;
    public List<Sprite> Images;

    private int _currSpriteIndex = 0;

    private readonly string baseKey = "gallery_";

    void Start()
    {
        UpdateInfo(_currSpriteIndex);
    }

    public void Show(int index = 0)
    {
        _currSpriteIndex = index;
        gameObject.SetActive(true);
        UpdateInfo(_currSpriteIndex);
    }

    public void GoToNextImage()
    {
        if (++_currSpriteIndex > Images.Count - 1)
        {
            _currSpriteIndex = 0;
        }
        UpdateInfo(_currSpriteIndex);
    }

    public void GoToPrevImage()
    {
        if (--_currSpriteIndex < 0)
        {
            _currSpriteIndex = Images.Count - 1;
        }
        UpdateInfo(_currSpriteIndex);
    }

    private void UpdateInfo(int index)
    {
        // An empty list leaves the image and the caption untouched.
        if (Images.Count <= 0)
        {
            return;
        }

        ImageView.sprite = Images[index];
        var pictureNumber = index + 1;
        // The caption key uses the one-based number padded to two digits, so index 0 gives
        // gallery_01 and index 11 gives gallery_12.
        var key = baseKey + (pictureNumber < 10 ? "0" + pictureNumber : pictureNumber.ToString());
        TextView.SetKey(key);
    }
}
