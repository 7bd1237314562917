/*
 * Shows a look-at prompt while the camera's centre ray hits an Interactable within that object's
 * own interaction radius. Start finds the message, dialog, text-input and map components by scene
 * object name. Update hides the prompt object while any of them is visible.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Serialization;

public class InteractableMessage : MonoBehaviour
{
    private mango.Message messaging;
    private DialogHandler dialog;
    private TextInputHandler password;
    private MapOverlay map;
    private Text text;

    private GameObject textGameObject;

    [FormerlySerializedAs("message")]
    public string DefaultLookAtText = "Press E to Interact";

    private Interactable CurrentLookAtInteractable = null;

    // Start is called before the first frame update
    void Start()
    {
        textGameObject = gameObject.transform.GetChild(0).GetChild(0).gameObject;
        text = textGameObject.GetComponent<Text>();
        text.text = DefaultLookAtText;
        text.enabled = false;

        if (messaging == null)
        {
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
        }

        if (dialog == null)
        {
            dialog = GameObject.Find("Dialog").GetComponent<DialogHandler>();
        }

        if (password == null)
        {
            password = GameObject.Find("Text Input").GetComponent<TextInputHandler>();
        }

        if (map == null)
        {
            map = GameObject.Find("Map Overlay").GetComponent<MapOverlay>();
        }

    }

    public void ShowLookAtText(string LookAtText, Interactable fromInteractable = null)
    {
        text.text = string.IsNullOrEmpty(LookAtText) ? DefaultLookAtText : LookAtText;
        text.enabled = true;
        CurrentLookAtInteractable = fromInteractable;
    }

    public void HideLookAtText()
    {
        text.enabled = false;
        CurrentLookAtInteractable = null;
    }

    /// <summary>
    /// Holds the prompt hidden for 0.05 seconds after the last overlay closes. For example, an
    /// overlay closing at 10.00 lets the prompt show again only after 10.05.
    /// </summary>
    private float lastInVisible = 0f;
    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        Vector3 fwd = Camera.main.transform.TransformDirection(Vector3.forward);
        // The ray starts at the viewport centre but points along the camera's forward vector. Hits
        // beyond 25 units are dropped before the per-object radius check.
        bool hitting = Physics.Raycast(ray.origin, fwd, out RaycastHit raycastHit, 25f);

        if (messaging.Visible() || dialog.Visible() || password.Visible() || map.Visible())
        {
            textGameObject.SetActive(false);
            lastInVisible = Time.time;
        } else if (Time.time - lastInVisible > 0.05f) {
            textGameObject.SetActive(true);
        }

        if (hitting && raycastHit.collider.gameObject.TryGetComponent(out Interactable interactable))
        {
            if (interactable.InteractionRadious >= raycastHit.distance)
            {
                // No prompt is shown while the message component is busy with this same
                // Interactable.
                if (messaging.busy != interactable)
                {
                    ShowLookAtText(interactable.LookAtMessage.Equals("") ? DefaultLookAtText : interactable.LookAtMessage, interactable);
                }
            }
            else
            {
                HideLookAtText();
            }
        }
        else if (CurrentLookAtInteractable != null)
        {
            HideLookAtText();
        }
    }
}
