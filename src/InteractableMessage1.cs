/*
 * Shows a look-at prompt while the center of the camera points at an Interactable within its
 * InteractionRadious, using that object's LookAtMessage or else the default message.
 */
using UnityEngine.UI;
using UnityEngine;

public class InteractableMessage1 : MonoBehaviour
{
    mango.Message messaging;
    public string message = "Press E to Interact";
    Text text;
    void Start()
    {
        //makes sure that you are using the right text box
        text = gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        // The Text on the first child of this object's first child starts out holding message and
        // hidden.
        text.text = message;
        text.enabled = false;
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
    }
    void Enable()
    {
        text.enabled = true;
    }
    void Disable()
    {
        text.enabled = false;
    }
    void Update()
    {
        // The ray starts at the viewport center, runs along the camera's forward direction and
        // reaches 60 units; InteractionRadious then limits the range further.
        RaycastHit hit;
        //Hero Camera
        var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        //gets toward the hero camera is facing
        Vector3 fwd = Camera.main.transform.TransformDirection(Vector3.forward);
        //draws the raycast for 60 meters
        bool hitting = Physics.Raycast(ray.origin, fwd, out hit, 60);
        // A busy message box hides the prompt, but a hit on a different Interactable than the busy
        // one shows it again below in the same frame.
        if (messaging.busy != null){
            Disable();
        }
        Interactable interactable;
        if (hitting && hit.collider.gameObject.TryGetComponent<Interactable>(out interactable))
        {
            if (interactable.InteractionRadious >= hit.distance){
                if (messaging.busy != interactable){
                    if (interactable.LookAtMessage.Equals("")){
                        text.text = message;
                        Enable();
                    }else{
                        text.text = interactable.LookAtMessage;
                        Enable();
                    }
                }
            } else {
                Disable();
            }
            
        } else 
        {
            Disable();
        }
    }
}
