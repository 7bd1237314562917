using System.Collections;
using System.Collections.Generic;
using Pelnovan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the shared overlay image toward FadeColor and a target alpha over fadeDuration seconds.
/// </summary>
public class Fade : IInteraction
{
    public string message = "";
    //screen color fading
    public Color FadeColor;
    public float FadePercentage;
    public float fadeDuration;

    public override void Interact(GameObject parent)
    {
        // blocking stays true for the whole fade; when the loop ends the parent's sequence goes on.
        blocking = true;
        StartCoroutine(DoFade(fadeDuration, FadePercentage, parent));
    }

    public IEnumerator DoFade(float fadeDuration, float FadePercentage, GameObject parent)
    {
        //Finds overlay image with helper function "GetOverlayImage"
        Image scImage = Helpers.GetOverlayImage();
        
        float currentTime = 0f;

        // Starts from the overlay's current alpha, so a second fade carries on from where the
        // first stopped.
        float start = scImage.color.a;
        //while the duration is still happening increase the timer 
        while (currentTime < fadeDuration)
        {  
            currentTime += Time.deltaTime;
            // RGB jumps to FadeColor at once and only alpha is interpolated. Example: start 0,
            // target 1, duration 2 gives alpha 0.5 after one second.
            scImage.color = new Color(    FadeColor.r, 
                                            FadeColor.g, 
                                            FadeColor.b , 
                                            Mathf.Lerp(start, FadePercentage, currentTime / fadeDuration) );
            yield return null;
        }
        blocking=false;
        parent.GetComponent<Interactable>().interactionCounter++;
        parent.GetComponent<Interactable>().Interact();
        //that's it, we're done here :)
    }

    // Update is called once per frame
    void Update(){}
}
