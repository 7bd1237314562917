/*
 * Swaps the parent Interactable's message array for this component's Message array.
 */
using UnityEngine;

public class ReplaceMessages : IInteraction{
    [TextArea(3, 10)]
    public string[] Message;

    public override void Interact(GameObject parent)
    {
        parent.GetComponent<Interactable>().Message=Message;
    }
}
