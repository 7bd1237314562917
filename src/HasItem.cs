/*
 * Gates an interaction sequence on an item: when the named item is held the component stops
 * blocking, and otherwise it blocks and types the next of its failure messages in turn. Interact
 * caches the parent Interactable that Focused uses as the message owner, and Start looks up the
 * message box, so Start must run before a failed check.
 */
using UnityEngine;

public class HasItem : IInteraction, IInteractionMessages
{
    public bool ShowHasMoreIndicator = true;
    /// <summary>
    /// Starts at -1 so the first increment in Focused picks message 0.
    /// </summary>
    private int inspectionCounter = -1;
    public string hasItem="";
    private Inventory InventorySystem;
    private mango.Message messaging;
    [Multiline]
    public string[] checkFailureMessages;
    private Interactable interactable;

    public string[] GetMessages()
    {
        return checkFailureMessages;
    }

    public override void Interact(GameObject parent)
    {
        interactable=parent.GetComponent<Interactable>();
        InventorySystem = GameObject.Find("Inventory System").transform.GetChild(0).gameObject.GetComponent<Inventory>();

        // With an empty item name, blocking keeps its last value.
        if(!hasItem.Equals(""))
        {
            if (Pelnovan.State.HasItem(hasItem))
                blocking = false;
            else
            {
                Focused();
                blocking = true;
            }
        }
    }

    public void Focused(string externalMessage="")
    {
        if (externalMessage.Length > 0)
        {
            messaging.TypeMessage(interactable, externalMessage, this.ShowHasMoreIndicator, "");
        }
        else if(checkFailureMessages.Length > 0)
        {
            inspectionCounter++;
            string message = checkFailureMessages[inspectionCounter % checkFailureMessages.Length];
            bool hasMore = false;
            // With three messages, index 0 gets the more indicator, index 1 gets it only if the
            // last message is non-empty, and index 2 never does; after index 2 it wraps to 0.
            if (inspectionCounter % checkFailureMessages.Length < checkFailureMessages.Length - 2)
            {
                hasMore = true;
            }
            else if (inspectionCounter % checkFailureMessages.Length == checkFailureMessages.Length - 2 && checkFailureMessages[checkFailureMessages.Length - 1] != "")
            {
                hasMore = true;
            }
            // it will type message if it's focused, if condition wasn't met
            messaging.TypeMessage(interactable, message, hasMore && this.ShowHasMoreIndicator, "");
        }
    }

    // Start is called before the first frame update
    void Start(){
        //Finds Inventory System > Inventory > message
        InventorySystem = GameObject.Find("Inventory System").transform.GetChild(0).gameObject.GetComponent<Inventory>();
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
    }
    // Update is called once per frame
    void Update(){}
}
