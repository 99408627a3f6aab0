/*
 * Lets the player save or preview music clips, with PlayButtons[i] matched to Clips[i]. Pressing a
 * clip's button plays that clip and relabels the button. Pressing it again, or disabling the
 * window, returns playback to the last clip in Clips.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicWindow : MonoBehaviour
{
    public AudioClip[] Clips;

    public Button[] PlayButtons;
    private Button CurrentPlayButton;

    public void SaveClip(int id)
    {
        // Ids at or beyond the array length are ignored.
        if (Clips != null && Clips.Length > id)
        {
            if (Clips[id] != null)
            {
                BonusContentManager.SaveClip(id, Clips[id].name);
            }
            else
            {
                Debug.LogError("Clip is null");
            }
        }
    }

    public void PlayClip(int id)
    {
        if (CurrentPlayButton != null)
        {
            CurrentPlayButton.GetComponentInChildren<LocalizedText>().SetKey("btn_play");
        }

        // Only one button is marked at a time: the previous one was relabelled above, so switching
        // clips moves the pause label to the new button.
        if (CurrentPlayButton != PlayButtons[id])
        {
            SceneSingleton<AudioManager>.Instance.PlayMusic(Clips[id]);
            CurrentPlayButton = PlayButtons[id];
            PlayButtons[id].GetComponentInChildren<LocalizedText>().SetKey("pause");
        }
        else
        {
            CurrentPlayButton = null;
            SceneSingleton<AudioManager>.Instance.PlayMusic(Clips[Clips.Length - 1]);
        }
    }

    private void OnDisable()
    {
        if (CurrentPlayButton != null)
        {
            CurrentPlayButton.GetComponentInChildren<LocalizedText>(true).SetKey("btn_play");
        }
        CurrentPlayButton = null;
        SceneSingleton<AudioManager>.Instance.PlayMusic(Clips[Clips.Length - 1]);
    }
}
