using UnityEngine;

public class OnLoadInteractable : Interactable
{
    bool first = true;

    // Update is called once per frame
    void Update()
    {
        // Calls Interact once, on the first Update, so every Start in the scene has already run.
        if (first)
        {
            Interact();
            first= false;
        }
    }
}
