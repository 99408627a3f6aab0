/*
 * Plays looping background music on one dedicated AudioSource and short sounds on a growing pool
 * of AudioSources, all added to this singleton's GameObject. Each sound's audible volume is its
 * own base volume times the profile sound volume, and music works the same way with the profile
 * music volume, so changing a profile level or resuming after a pause re-multiplies the stored
 * base values. A pooled source counts as free while its clip is null: PlaySound claims one, and a
 * coroutine plays it after an optional delay, then either clears the clip to free the source or
 * reschedules itself to loop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AudioManager : ApplicationSingleton<AudioManager>
{
    /// <summary>
    /// Base volume of each pooled source before the profile multiplier; GetAudioSource seeds every
    /// new source with 1, so PauseAudio and SetSoundVolume reach the whole pool through these keys.
    /// </summary>
    private Dictionary<AudioSource, float> VolumesBySounds;
    /// <summary>
    /// Latest coroutine driving each source; a looping sound replaces its entry every cycle, so
    /// StopSound always stops the current one.
    /// </summary>
    private Dictionary<AudioSource, Coroutine> CoroutinesBySounds;
    private List<AudioSource> AudioSources;
    /// <summary>
    /// Never added to AudioSources, so the pool never hands it out and ClearAudio leaves the music
    /// playing.
    /// </summary>
    private AudioSource MusicAudioSource;
    private float MusicVolume;
    private float ProfileMusicVolume;
    private float ProfileSoundVolume;

    protected override void Init()
    {
        // Profile volumes are read only here; afterwards they change only through SetSoundVolume
        // and SetMusicVolume.
        ProfileMusicVolume = ProfileManager.GetCurrentProfile().MusicVolume;
        ProfileSoundVolume = ProfileManager.GetCurrentProfile().SoundVolume;
        VolumesBySounds = new Dictionary<AudioSource, float>();
        CoroutinesBySounds = new Dictionary<AudioSource, Coroutine>();
        AudioSources = new List<AudioSource>();
    }

    public void ClearAudio()
    {
        // Stopping coroutines first keeps a delayed or looping sound from restarting, and a null
        // clip marks each source free for reuse.
        StopAllCoroutines();
        foreach (AudioSource SoundSource in AudioSources)
        {
            SoundSource.clip = null;
            SoundSource.Stop();
        }
    }

    public void PauseAudio()
    {
        foreach (AudioSource SoundSource in VolumesBySounds.Keys)
        {
            // Only the live volume is zeroed; ProfileSoundVolume and the stored base volumes are
            // kept so ResumeAudio can rebuild them.
            SoundSource.volume = 0;
        }
        if (MusicAudioSource != null)
        {
            MusicAudioSource.volume = 0;
        }
    }

    public void ResumeAudio()
    {
        SetSoundVolume(ProfileSoundVolume);
        SetMusicVolume(ProfileMusicVolume);
    }

    public void SetSoundVolume(float volume)
    {
        ProfileSoundVolume = volume;
        foreach (AudioSource SoundSource in VolumesBySounds.Keys)
        {
            // Example: a sound played at 0.5 with profile volume 0.8 ends up at 0.4.
            SoundSource.volume = VolumesBySounds[SoundSource] * ProfileSoundVolume;
        }
    }

    public void SetMusicVolume(float volume)
    {
        ProfileMusicVolume = volume;
        if (MusicAudioSource != null)
        {
            // MusicVolume is the base from the last PlayMusic call; before any music has played
            // the source is null and only the profile value is stored.
            MusicAudioSource.volume = ProfileMusicVolume * MusicVolume;
        }
    }

    public void PlayMusic(AudioClip music, float volume = 1)
    {
        // Created on first use and reused, so a new track replaces the one playing.
        if(MusicAudioSource == null)
        {
            MusicAudioSource = gameObject.AddComponent<AudioSource>();
            MusicAudioSource.loop = true;
        }
        MusicVolume = volume;
        MusicAudioSource.volume = ProfileMusicVolume * volume;
        MusicAudioSource.clip = music;
        MusicAudioSource.Play();
    }

    public AudioSource PlaySound(AudioData audioData)
    {
        if (audioData == null)
        {
            return null;
        }
        return PlaySound(audioData.Sound, audioData.Volume, audioData.StartDelay, audioData.LoopDelay);
    }

    public AudioSource PlaySound(AudioClip sound, float volume = 1, float startDelay = -1, float loopDelay = -1)
    {
        AudioSource source = GetAudioSource();
        // Overwrites the base volume left by whichever sound used this source before.
        VolumesBySounds[source] = volume;
        source.volume = ProfileSoundVolume * volume;
        source.clip = sound;
        // The returned source can be passed to StopSound; it stays claimed until its clip is
        // cleared.
        CoroutinesBySounds[source] = StartCoroutine(SoundCoroutine(source, startDelay, loopDelay));
        return source;
    }

    public void StopSound(AudioSource source)
    {
        if (source != null)
        {
            // A null clip frees the source for GetAudioSource, and stopping the stored coroutine
            // prevents any further loop cycle.
            source.clip = null;
            if (CoroutinesBySounds.ContainsKey(source))
            {
                StopCoroutine(CoroutinesBySounds[source]);
            }
        }
    }

    AudioSource GetAudioSource()
    {
        // First-fit scan; a new source is only added when every pooled one still holds a clip.
        foreach (AudioSource source in AudioSources)
        {
            if (source.clip == null)
            {
                return source;
            }
        }
        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        AudioSources.Add(newSource);
        VolumesBySounds.Add(newSource, 1);
        return newSource;
    }

    IEnumerator SoundCoroutine(AudioSource source, float startDelay, float loopDelay)
    {
        yield return new WaitForSeconds(startDelay);
        // Checked after the delay because StopSound or ClearAudio may have emptied the clip in the
        // meantime.
        if (source.clip != null)
        {
            source.Play();
            yield return new WaitForSeconds(source.clip.length);
            if (loopDelay < 0)
            {
                StopSound(source);
            }
            else
            {
                yield return new WaitForSeconds(loopDelay);
                startDelay = 0;
                // Later cycles start with no delay, so repeats are spaced by clip length plus
                // loopDelay: a 2 s clip with loopDelay 1 restarts every 3 s.
                CoroutinesBySounds[source] = StartCoroutine(SoundCoroutine(source, startDelay, loopDelay));
            }
        }
        yield return null;
    }
}
