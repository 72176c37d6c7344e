/*
 * Plays sound effects through this object's AudioSource, either at once or after a delay via
 * coroutines, and each play path checks GameData.audioEnabled when the clip is about to sound.
 * Label-based calls look clips up in ResourceManager.audioClips. The runic helpers load their own
 * clips from Resources on first use and route them to the clip-based audioPlay.
 * SetOceanAudioStatus switches the two serialized filters on or off together.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    #region Declerations
    /// <summary>
    /// Both filters must be assigned in the inspector, because SetOceanAudioStatus uses them
    /// without a null check.
    /// </summary>
    [SerializeField]
    AudioLowPassFilter PrimaryAudioLowPassFilter;
    [SerializeField]
    AudioDistortionFilter PrimaryAudioDistortFilter;

    /// <summary>
    /// Only the label-based Play caches the source here; audioPlay calls GetComponent again on each
    /// use.
    /// </summary>
    AudioSource mainGameAudioSource;


    public void Play(ResourceManager.AudioLabel aSelection)
    {
        if (GameData.audioEnabled)
        {
            // RequireComponent makes Unity add an AudioSource with this component, so the first
            // call only has to cache it.
            if (mainGameAudioSource == null)
            {
                mainGameAudioSource = GetComponent<AudioSource>();
            }

            // PlayOneShot at volume 1 lets overlapping effects layer instead of cutting each other
            // off.
            mainGameAudioSource.PlayOneShot(ResourceManager.audioClips[aSelection], 1);
        }
    }

    public void Play(ResourceManager.AudioLabel aSelection, float delay)
    {
        // The audioEnabled check runs inside Play after the wait, so turning audio off during the
        // delay still silences the clip.
        StartCoroutine(audioPlayDelay(aSelection, delay));
    }

    /// <summary>
    /// İstenilen sayıda audio çalar
    /// Sesin default aktifleşmesi için iterate yerine 1 girilir.
    /// </summary>
    public void audioPlay(AudioClip aClip, int iteration = 1)
    {
        if (GameData.audioEnabled)
        {
            if (iteration == 1)
                GetComponent<AudioSource>().PlayOneShot(aClip);
            else
            {
                // time is increased before each use, so iteration 3 schedules plays at 0.1, 0.2
                // and 0.3 seconds. Zero or negative iterations schedule nothing.
                float time = 0;
                for (int i = 0; i < iteration; i++)
                {
                    StartCoroutine(audioPlayDelay(aClip, time += 0.1f));
                }
            }
        }
    }

    public void audioPlay(AudioClip aClip, float delaySeconds)
    {
        if (GameData.audioEnabled)
        {
            StartCoroutine(audioPlayDelay(aClip, delaySeconds));
        }
    }

    IEnumerator audioPlayDelay(AudioClip aClip, float delayseconds)
    {
        yield return new WaitForSeconds(delayseconds);
        // Calls the single-play overload, which checks audioEnabled again once the delay ends.
        audioPlay(aClip);
    }
    IEnumerator audioPlayDelay(ResourceManager.AudioLabel aSelection, float delayseconds)
    {
        yield return new WaitForSeconds(delayseconds);
        Play(aSelection);
    }

    AudioClip RunicAdd;
    AudioClip[] RunicRemove = new AudioClip[0];
    public void PlayRunicRemove()
    {
        if (RunicRemove.Length == 0)
        {
            RunicRemove = new AudioClip[3];
            RunicRemove[0] = Resources.Load<AudioClip>("Audio/PrestigeAndRunic/RunicRemove1");
            RunicRemove[1] = Resources.Load<AudioClip>("Audio/PrestigeAndRunic/RunicRemove2");
            RunicRemove[2] = Resources.Load<AudioClip>("Audio/PrestigeAndRunic/RunicRemove3");
        }

        // The literal 1 is an int, so this picks the iteration overload and plays once at once,
        // not after one second. Unity's int Random.Range excludes its upper bound, so the index is
        // 0 to 2.
        ResourceManager.AudioManager.audioPlay(RunicRemove[UnityEngine.Random.Range(0, RunicRemove.Length)], 1);
    }

    public void PlayRunicAdd()
    {
        if (RunicAdd == null)
        {
            RunicAdd = Resources.Load<AudioClip>("Audio/PrestigeAndRunic/RunicPopupAdd");
        }

        ResourceManager.AudioManager.audioPlay(RunicAdd, 1);
    }

    public void SetOceanAudioStatus(bool status)
    {
        PrimaryAudioLowPassFilter.enabled = status;
        PrimaryAudioDistortFilter.enabled = status;
    }
    #endregion

}
