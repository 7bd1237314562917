/*
 * Plays audioClip on an AudioSource it adds to this object at Start, choosing a fade in from
 * silence to targetVolume, a fade from targetVolume to targetVolume2, or plain playback at
 * targetVolume. Both static coroutines move the volume linearly from its current level to a target
 * over a duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaySound : IInteraction
{
    private AudioSource audioSource;
    public AudioClip audioClip;
    public bool loop, fadeOut;
    public bool fadeIn = true;
    public float fadeInDuration = 1.0f, fadeOutDuration = 1.0f, targetVolume = 1.0f, targetVolume2;

    public override void Interact(GameObject parent)
    {
        //adds clip and loop to the audiosource
        if (audioClip)
        {
            audioSource.clip = audioClip;
            audioSource.loop = loop;

            // fadeIn is checked first, so with both flags set only the fade in runs.
            if (fadeIn) //if fadingIn exists
            {
                audioSource.volume = 0;
                audioSource.Play();
                StartCoroutine(StartFadeIn(audioSource, fadeInDuration, targetVolume));
            }
            else if (fadeOut)//if fadingout exists
            {
                audioSource.volume = targetVolume;
                audioSource.Play();
                // StartFadeIn just lerps toward its argument, so here it carries the volume from
                // targetVolume to targetVolume2 over fadeOutDuration.
                StartCoroutine(StartFadeIn(audioSource, fadeOutDuration, targetVolume2));
            }
            else //else play normally
            {
                audioSource.volume = targetVolume;
                audioSource.Play();
            }
        }
    }

    //Fade-In
    public static IEnumerator StartFadeIn(AudioSource audioSource, float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = audioSource.volume;
        // With start 0, target 1 and duration 2, the volume is 0.5 after one second; Lerp clamps
        // the overshoot on the last frame.
        while (currentTime <= duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }
        yield return null;
    }

    //Fade-Out
    public static IEnumerator StartFadeOut(AudioSource audioSource, float duration, float targetVolume2)
    {
        float currentTime = 0;
        float start = audioSource.volume;
        while (currentTime <= duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume2, currentTime / duration);
            yield return null;
        }
        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each Start adds a fresh AudioSource, and Interact needs it, so interacting before Start
        // throws.
        audioSource = gameObject.AddComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update(){}
}
