/*
 * Lowers an AudioSource's volume toward targetVolume2, which is 0 unless set, over fadeOutDuration
 * seconds on interaction; nothing happens without a source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fadeout : IInteraction
{
    public AudioSource audioSource;
    public float fadeOutDuration = 1.0f, targetVolume2;

    public override void Interact(GameObject parent)
    {
        if (audioSource) 
            StartCoroutine(StartFadeOut(audioSource, fadeOutDuration, targetVolume2));
    }

    //Fade-Out
    public static IEnumerator StartFadeOut(AudioSource audioSource, float duration, float targetVolume2)
    {
        float currentTime = 0;
        float start = audioSource.volume;

        // The <= test still runs a frame when time equals duration, and the clamped Lerp keeps the
        // final volume at the target; a zero duration jumps straight there.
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
