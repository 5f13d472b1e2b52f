/*
 * Plays one looping music track and any number of one-shot effects through AudioSource components
 * that all sit on a single GameObject. Initialize must run first, since it creates that object and
 * the lists every other method uses, and PlayMusic must run before the music setters, which use
 * its source directly. GetSource reuses a pooled source or adds a new one; PlaySFX records each
 * effect, and AdvanceTime, called regularly, returns finished ones to the pool. Mute flags, master
 * volume and pitch are shared static state.
 */
using System.Collections.Generic;
using datas;
using UnityEngine;

/// <summary>
/// Clip set for one theme, filled in the Unity inspector; disappear holds several clips rather than
/// one.
/// </summary>
[System.Serializable]
public class SoundArchive
{
    public AudioClip music;
    public AudioClip play;

    public AudioClip back;
    public AudioClip settings;
    public AudioClip piece_pick;
    public AudioClip piece_preview;
    public AudioClip piece_drop;
    public AudioClip piece_slide;
    public AudioClip piece_collide;
    public AudioClip piece_transform;
    public AudioClip new_pieces;
    public AudioClip game_over;
    public AudioClip theme_change;
    public AudioClip[] disappear;
}

public static class SoundManager
{
    public static float TRANSITION_TIME = 2f;
    public static float MASTER_VOLUME = 1f;
    public static float MUSIC_MASTER_VOLUME = 0.45f;
    public static float SOUND_MASTER_VOLUME = 0.75f;

    public static float musicPitch = 1;

    private static bool isSoundMuted;
    private static bool isMusicMuted;

    private static bool isTransitioning;
    private static float transitionTimer;

    private static GameObject archive;
    private static List<AudioSource> sourcePool;
    private static List<AudioData> activeAudios;
    private static AudioData music;

    public static void Initialize()
    {
        archive = new GameObject();
        archive.transform.name = "SoundArchive";
        sourcePool = new List<AudioSource>();
        activeAudios = new List<AudioData>();
    }

    /// <summary>
    /// Pops the last pooled source, or adds a new AudioSource to the archive object when the pool
    /// is empty; the resets below stop a reused source from keeping its old looping or volume.
    /// </summary>
    static AudioSource GetSource()
    {
        int cIndex = sourcePool.Count;
        AudioSource source;
        if (cIndex > 0)
        {            
            --cIndex;
            source = sourcePool[cIndex];
            
            sourcePool.RemoveAt(cIndex);
        }
        else
        {
            source = archive.AddComponent<AudioSource>();
        }

        source.Stop();
        source.playOnAwake = false;
        source.loop = false;
        source.volume = 1f;

        return source;
    }

    public static void PlaySFX(AudioClip clip, float volume = 1)
    {
        if (Constants.autoPlayIsOn)
        {
            return;
        }

        if (isSoundMuted == true)
        {
            return;
        }

        AudioData audioData = new AudioData(clip);

        audioData.source = GetSource();
        audioData.source.clip = clip;
        // With volume 0.5 this gives 0.5 × 0.75 × 1 = 0.375; while AdOpened holds MASTER_VOLUME at
        // 0, new effects are silent.
        audioData.source.volume = volume * SOUND_MASTER_VOLUME * MASTER_VOLUME;

        audioData.source.Play();

        activeAudios.Add(audioData);
    }

    public static void PlayMusic(AudioClip clip)
    {
        // The music source never enters activeAudios, so AdvanceTime never returns it to the pool.
        music = new AudioData(clip);

        music.source = GetSource();
        music.source.loop = true;
        music.source.clip = clip;
        music.source.volume = MUSIC_MASTER_VOLUME * MASTER_VOLUME;

        music.source.Play();
    }

    public static void AdvanceTime(float dt)
    {
        int auCount = activeAudios.Count;
        // Walks backward and fills an ended slot with the last entry: in [a, b, c] with b ended, c
        // moves to index 1 and the tail is cut, giving [a, c].
        for (int i = auCount - 1; i >= 0; i--)
        {
            if (activeAudios[i].HasEnded())
            {
                ReturnSource(activeAudios[i].source);

                activeAudios[i] = activeAudios[--auCount];
                activeAudios.RemoveAt(auCount);
            }
        }
    }

    public static void ReturnSource(AudioSource source)
    {
        source.Stop();
        sourcePool.Add(source);
    }

    /// <summary>
    /// Muting sound only blocks new effects, and effects already playing run on. Unmuting music
    /// re-applies musicPitch, because SetMusicPitch leaves the source alone while muted.
    /// </summary>
    public static void SetMute(bool isSoundMuted, bool isMusicMuted)
    {
        if (SoundManager.isSoundMuted != isSoundMuted)
        {
            SoundManager.isSoundMuted = isSoundMuted;
        }

        if (SoundManager.isMusicMuted != isMusicMuted)
        {
            SoundManager.isMusicMuted = isMusicMuted;
            if (isMusicMuted == true)
            {
                if (music != null)
                {
                    music.source.Pause();
                }
            }
            else
            {
                if (music != null)
                {
                    music.source.pitch = musicPitch;
                    music.source.Play();
                }
            }
        }
    }

    public static void SwitchMusic(AudioClip clip)
    {
        if (Constants.isRecording)
        {
            return;
        }

        isTransitioning = true;
        transitionTimer = TRANSITION_TIME;

        // Reuses the source PlayMusic created and starts the new clip at zero; while music is
        // muted the clip only waits until SetMute plays it.
        music.source.clip = clip;
        music.source.time = 0;

        if (isMusicMuted == false)
        {
            music.source.Play();
        }
    }

    public static void SetMusicPitch(float pitch)
    {
        if (musicPitch != pitch)
        {
            musicPitch = pitch;

            // While music is muted the value is stored; unmuting gives it to the source.
            if (isMusicMuted == false)
            {
                music.source.pitch = pitch;
            }
        }
    }

    public static void JumpMusic(float dur)
    {
        if (isMusicMuted == false)
        {
            music.source.time += dur;
        }
    }

    public static void MusicJumpToSeconds(float time)
    {
        if (isMusicMuted == false)
        {
            music.source.time = time;
        }
    }

    public static void AdClosed()
    {
        SetMasterVolume(1f);
    }

    public static void AdOpened()
    {
        SetMasterVolume(0f);
    }

    /// <summary>
    /// Only the music source is updated; effects already playing keep the volume they started with.
    /// </summary>
    public static void SetMasterVolume(float vol)
    {
        if (MASTER_VOLUME != vol)
        {
            MASTER_VOLUME = vol;

            if (isMusicMuted == false)
            {
                music.source.volume = MASTER_VOLUME * MUSIC_MASTER_VOLUME;
            }
        }
    }
}
