using UnityEngine;

/// <summary>
/// Shows or hides a whole object tree by switching renderers and box colliders, while the objects
/// themselves stay active.
/// </summary>
public class GameObjectActiveInactive : IInteraction
{
    [Multiline]
    public string message = "";
    public GameObject GameObjectToToggle;
    public bool SetTo;
    public mango.Message messaging;
    
    public override void Interact(GameObject parent) {
        SetGameObjectStatus(GameObjectToToggle, SetTo);
    }

    public void SetGameObjectStatus(GameObject go, bool value) {
        // Children are handled first and recursively, so every descendant follows value.
        if(go.transform.childCount>0){ //checks for child objects
            foreach(Transform child in go.transform){ //iterates through them and then recursively ativates
                SetGameObjectStatus(child.gameObject, value); 
            }
        }
        if (go.transform.TryGetComponent<Renderer>(out Renderer render)){ //enables renderer
            render.enabled = value;
        }
        // Only BoxCollider is switched; other collider types keep their state.
        if (go.transform.TryGetComponent<BoxCollider>(out BoxCollider collider)){ //and collider of self
            collider.enabled = value;
        }
        // A non-empty message is typed once, for the object the interaction toggles. It needs an
        // Interactable on this object.
        if(message.Length > 0 && go == GameObjectToToggle) {
                messaging.TypeMessage(this, message, this.GetComponent<Interactable>().ShowHasMoreIndicator, this.GetComponent<Interactable>().SpeakerName);
        }
    }

    // Start is called before the first frame update
    void Start(){
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();    //Finds the message text box component attached to the Message Text Game Object
    }
    // Update is called once per frame
    void Update(){}
}
