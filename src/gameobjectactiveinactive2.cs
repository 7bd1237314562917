using UnityEngine;

/// <summary>
/// Calls SetActive on the target, so its scripts and children are switched as well, not only
/// renderers and colliders.
/// </summary>
public class gameobjectactiveinactive2 : IInteraction, IInteractionMessages
{
    public string message="";
    public GameObject GameObjectToToggle;

    public bool SetTo;
    public mango.Message messaging;

    public string[] GetMessages()
    {
        return new string[]{message};
    }
    
    public override void Interact(GameObject parent) {
        GameObjectToToggle.SetActive(SetTo);
        // Needs an Interactable on this object for the indicator flag and speaker name. An empty
        // message types nothing.
        if(message.Length>0) {
                messaging.TypeMessage(this, message, this.GetComponent<Interactable>().ShowHasMoreIndicator, this.GetComponent<Interactable>().SpeakerName);
            }
    }
    void dispenseItem()
    {
    }

    // Start is called before the first frame update
    void Start() {
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();    //Finds the message text box component attached to the Message Text Game Object
    }
    // Update is called once per frame
    void Update(){}
}
