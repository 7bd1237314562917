/*
 * Loads another scene once the player is within radious of this object. Update checks this every
 * frame unless requiresTrigger leaves it to TryTrigger. When requiresItem is set, that item must
 * be held, and it is removed on success if removeAfterUnlock is set. The load coroutine then
 * pushes a Loading state, can fade the overlay image to FadeColor, and calls Helpers.LoadScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 using Pelnovan;

using UnityEngine.UI;

public class LevelLoader : ITriggerable
{
    public CharacterController player;
    public GameObject destination;
    public float distsance;
    public string sceneName;
    public float radious = 5.0f;

    public string requiresItem = "";
    public bool removeAfterUnlock = true;

    public bool requiresTrigger;
    bool alreadyTriggered = false;
    public bool Fade;
    public Color FadeColor;
    public float FadeInDuration;

    // Update is called once per frame
    void Update()
    {
        if (!requiresTrigger && !alreadyTriggered) {
            TryLoadLevel();
        }
    }

    public void TryLoadLevel() { 
        distsance = Vector3.Distance(transform.position, player.transform.position);

        if (distsance < radious && !alreadyTriggered)
        {
            if (requiresItem != "")
            {
                if (State.HasItem(requiresItem))
                {
                    if (this.removeAfterUnlock)
                    {
                        State.RemoveItem(requiresItem);
                    }
                }
                else
                {
                    // Without the item nothing is marked, so the check repeats on later frames or
                    // triggers.
                    return;
                }
            }
            // Set before the coroutine starts, so later frames or triggers cannot begin a second
            // load.
            alreadyTriggered = true;
            StartCoroutine(SceneLoadCoroutine());
        }
    }

    IEnumerator SceneLoadCoroutine()
    {
        FlatGameEnv state = null;
        State.PushState(new GameEnv(null, false, false, false, null, null, GameMode.Loading), ref state);

        if (Fade) {
            Image scImage = Helpers.GetOverlayImage();

            float currentTime = 0.0f;
            float start = 0.0f;
            while (currentTime < FadeInDuration)
            {
                currentTime += Time.deltaTime;
                // Alpha follows elapsed time over FadeInDuration: with 2 seconds, alpha is 0.5
                // after 1 second and reaches 1 when the loop ends.
                scImage.color = new Color(FadeColor.r, FadeColor.g, FadeColor.b, Mathf.Lerp(start, 1.0f, currentTime / FadeInDuration));
                yield return null;
            }
        }

        Helpers.LoadScene(sceneName);
    }

    public override void TryTrigger()
    {
        TryLoadLevel();
    }
}
