/*
 * Stops the AudioSource on audioSourceObject when interacted with, either at once or after fading
 * its volume to zero over fadeOutDuration whole seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StopSound : IInteraction
{
    public GameObject audioSourceObject;
    private AudioSource audioSource;
    public bool fadeOut = true;
    public int fadeOutDuration = 1;
    
    public override void Interact(GameObject parent)
    {
        // The source is looked up on every interaction, so audioSourceObject needs one.
        audioSource = audioSourceObject.GetComponent<AudioSource>();
        if (fadeOut) //if fading out
        {
            StartCoroutine(StartFadeOut(audioSource, fadeOutDuration));
        }
        else //else stop immediately
        {
            audioSource.volume = 0;
            audioSource.Stop();
        }
    }

    //Fade-Out
    public static IEnumerator StartFadeOut(AudioSource audioSource, float duration)
    {
        float currentTime = 0;
        float start = audioSource.volume;
        // Starting at 0.8 with a two-second fade, the volume is 0.4 after one second; a zero
        // duration skips the loop and stops at once.
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, 0, currentTime / duration);
            yield return null;
        }
        audioSource.Stop();
        yield break;
    }

    // Start is called before the first frame update
    void Start(){}
    // Update is called once per frame
    void Update(){}
}
