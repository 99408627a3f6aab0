/*
 * An asset that holds a sound clip with its volume, start delay and loop delay.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/AudioData", fileName = "AudioData")]
public class AudioData : ScriptableObject
{
    public AudioClip Sound;
    public float Volume;

    public float StartDelay;
    public float LoopDelay;
}
