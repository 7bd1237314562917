using UnityEngine;

/*will select which item it will give it */
public class ObjectDispenser : IInteraction, IInteractionMessages
{
    /// <summary>
    /// Example: the default 1 gives the item once. After that, Interact does nothing, not even the
    /// message.
    /// </summary>
    public int itemsAvailable = 1;
    public string itemToDispense;
    public bool deactivateAfterDispensing;
    public string message = "";
    public mango.Message messaging;

    public string[] GetMessages()
    {
        // Always returns one entry, even when message is empty.
        return new string[]{message};
    }

    public override void Interact(GameObject parent)
    {
        if (itemsAvailable > 0)
        {
            Pelnovan.State.AddItem(itemToDispense);
            itemsAvailable--;

            if (deactivateAfterDispensing)
            {
                // This deactivates the whole parent object. The rest of this call still runs, so
                // the message is still typed.
                parent.SetActive(false);
            }

            if (message.Length > 0)
            {
                // Needs an Interactable on this object for the indicator flag and speaker name.
                messaging.TypeMessage(this, message, GetComponent<Interactable>().ShowHasMoreIndicator, GetComponent<Interactable>().SpeakerName);
            }
        }
    }

    void dispenseItem()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
    }
    // Update is called once per frame
    void Update(){}
}
