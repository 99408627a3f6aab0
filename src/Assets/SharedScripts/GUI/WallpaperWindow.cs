/*
 * Browses a list of wallpaper sprites with wraparound navigation and saves the shown sprite at a
 * chosen resolution. Each image change updates the view and re-enables child buttons that
 * ButtonDisableAfterClick has disabled, so a save button can be pressed again for the new image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WallpaperWindow : MonoBehaviour
{
    public Image ImageView;
    public List<Sprite> Images;

    private List<Sprite> _currImageSprites;
    private int _currSpriteIndex;

    void Start()
    {
        _currSpriteIndex = 0;
        // This holds the same list object as Images, not a copy.
        _currImageSprites = Images;

        UpdateInfo(_currSpriteIndex);
    }

    public void GoToNextImage()
    {
        // Past the last index it wraps to 0; before index 0, GoToPrevImage wraps to the last one.
        if (++_currSpriteIndex > _currImageSprites.Count - 1)
        {
            _currSpriteIndex = 0;
        }
        UpdateInfo(_currSpriteIndex);
    }

    public void GoToPrevImage()
    {
        if (--_currSpriteIndex < 0)
        {
            _currSpriteIndex = _currImageSprites.Count - 1;
        }
        UpdateInfo(_currSpriteIndex);
    }

    private void UpdateInfo(int index)
    {
        // An empty list leaves both the view and the buttons unchanged.
        if (_currImageSprites.Count <= 0)
        {
            return;
        }

        ImageView.sprite = _currImageSprites[index];

        ButtonDisableAfterClick[] buttonDisablers = GetComponentsInChildren<ButtonDisableAfterClick>();
        foreach (var disabler in buttonDisablers)
        {
            disabler.Unlock();
        }
    }

    public void SaveImage(string size)
    {
        // Sizes other than the four listed strings save nothing.
        switch (size)
        {
            case "1280x1024":
                BonusContentManager.SaveImage(1280, 1024, ImageView.sprite.name);
                break;
            case "1366x768":
                BonusContentManager.SaveImage(1366, 768, ImageView.sprite.name);
                break;
            case "1600x900":
                BonusContentManager.SaveImage(1600, 900, ImageView.sprite.name);
                break;
            case "1920x1080":
                BonusContentManager.SaveImage(1920, 1080, ImageView.sprite.name);
                break;
        }
    }
}
