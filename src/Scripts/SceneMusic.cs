/*
 * Each time it is enabled, asks the AudioManager singleton to play this clip at the set volume, if
 * the singleton exists.
 */
using UnityEngine;

public class SceneMusic : MonoBehaviour
{
    [SerializeField]
    AudioClip Music;
    [SerializeField] [Range(0,1)]
    float Volume = 1;

    public void OnEnable()
    {
        if(AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayMusic(Music, Volume);
        }
    }
}
