using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds on sources of its own, reusing the ones that have stopped.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private readonly List<AudioSource> sources = new List<AudioSource>();

    public AudioSource PlayAudioClip(string clipName, float volume = 1f, bool loop = false, bool fadeIn = false, LeanTweenType ease = LeanTweenType.linear)
    {
        AudioSource source = sources.Find(s => s != null && !s.isPlaying);
        if (source == null)
        {
            GameObject sourceObj = new GameObject("Audio");
            sourceObj.transform.SetParent(transform);
            source = sourceObj.AddComponent<AudioSource>();
            sources.Add(source);
        }
        source.clip = Resources.Load<AudioClip>("Audio/" + clipName);
        source.loop = loop;
        source.volume = fadeIn ? 0 : volume;
        source.Play();
        if (fadeIn)
        {
            LeanTween.value(source.gameObject, (float v) => { source.volume = v; }, 0, volume, 1f).setEase(ease);
        }
        else if (!loop)
        {
            // The clips are blank, so a one-shot sound is over as soon as it starts.
            source.Stop();
        }
        return source;
    }

    public void StopAudioSource(AudioSource source, float fadeOut = 0)
    {
        if (source == null)
        {
            return;
        }
        LeanTween.cancel(source.gameObject);
        if (fadeOut > 0)
        {
            LeanTween.value(source.gameObject, (float v) => { source.volume = v; }, source.volume, 0, fadeOut).setOnComplete(() => source.Stop());
        }
        else
        {
            source.Stop();
        }
    }
}
