/*
 * Fades an AudioSource's volume from its current level to targetVolume2 over fadeInDuration
 * seconds when interacted with, and does nothing if no source is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fadein : IInteraction
{
    public AudioSource audioSource;
    public float fadeInDuration = 1.0f, targetVolume2 = 1.0f;

    public override void Interact(GameObject parent)
    {
        if (audioSource)  
            StartCoroutine(StartFadeIn(audioSource, fadeInDuration, targetVolume2));
    }

    //Fade-In
    public static IEnumerator StartFadeIn(AudioSource audioSource, float duration, float targetVolume2)
    {
        float currentTime = 0;
        float start = audioSource.volume;

        // Mathf.Lerp clamps t to 1, so the last pass lands exactly on the target; with start 0.2,
        // target 1 and duration 1, volume is 0.6 after half a second.
        while (currentTime <= duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume2, currentTime / duration);
            yield return null;
        }
        yield return null;
    }

    // Start is called before the first frame update
    void Start(){}
    // Update is called once per frame
    void Update(){}
}
