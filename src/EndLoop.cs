/*
 * Stops the parent Interactable from looping and can replace its messages, then types message
 * through the parent's messaging.
 */
using UnityEngine;

public class EndLoop : IInteraction, IInteractionMessages
{
    public string message = "";
    public bool replaceMessages = false;
    public bool disableLoop = true;
    [TextArea(3,10)]
    public string[] Message;

    public string[] GetMessages(){
        return Message;
    }

    public override void Interact(GameObject parent)
    {
        // Needs an Interactable on parent, or the lines below throw.
        Interactable interactable=parent.GetComponent<Interactable>();
        
        if(disableLoop){
            interactable.Loop=false;
            // Points the counter at the last IInteraction on this object; with four components it
            // becomes 3.
            interactable.interactionCounter=gameObject.GetComponents<IInteraction>().Length-1;
        }
        if(replaceMessages){
            interactable.Message=Message;
        }
        interactable.messaging.TypeMessage(this,message,false,"");
    }
}
