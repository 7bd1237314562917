using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Threading.Tasks;
using Pelnovan;

public class DialogHandler : MonoBehaviour
{
    Canvas inputCanvas;

    public GameObject cameraObj;
    public GameObject player;
    public GameObject text;
    public GameObject button1;
    public GameObject button2;
    private GameObject InteractableMessage;
    private InputField inputField;
    private Interactable Button1Trigger;
    private Interactable Button2Trigger;
    private int PelnovanMode;
    private FlatGameEnv oldState;

    // Start is called before the first frame update
    void Start()
    {
        //gets the input field
        inputField = gameObject.transform.GetChild(0).GetChild(2).GetComponent<InputField>();
        //gets the canvas object off the gameObject that the dialoghandler script is applied to (the input field gameobject)
        inputCanvas = gameObject.transform.GetChild(0).GetComponent<Canvas>();
        //InteractableMessage is turned off when dialog is shown to prevent overlap
        InteractableMessage = GameObject.Find("InteractableMessage");

        if (cameraObj == null)
        {
            cameraObj = GameObject.Find("Main Camera");
        }

        if (player == null)
        {
            player = GameObject.Find("playa");
        }

        // Unlike camera and player, these three are always replaced by the children under Canvas,
        // even if set in the inspector.
        Transform canvas = this.transform.Find("Canvas");

        text = canvas.Find("Text").gameObject;

        button1 = canvas.Find("Button1").gameObject;
        button2 = canvas.Find("Button2").gameObject;
    }

    public void Button1Click()
    {
        // While PelnovanShow waits, a click only records choice 1 and skips Hide and the trigger.
        if (PelnovanMode != 0)
        {
            PelnovanMode = 1;
            return;
        }
        Hide();
        Button1Trigger.Interact();
    }

    public void Button2Click()
    {
        if (PelnovanMode != 0)
        {
            PelnovanMode = 2;
            return;
        }
        Hide();
        Button2Trigger.Interact();
    }

    private void Hide()
    {
        InteractableMessage.SetActive(true);
        inputCanvas.enabled = false;
        // Restores the state Show pushed into oldState.
        State.PopState(ref oldState);
    }

    public bool Visible()
    {
        return inputCanvas.enabled;
    }

    public async Task<int> PelnovanShow(string prompt, string button1, string button2)
    {
        // Only one PelnovanShow may wait at a time; calling again before it returns throws.
        if (PelnovanMode != 0)
        {
            throw new System.Exception("PelnovanShow: Unexpected value of PelnovanMode == 0");
        }

        FlatGameEnv localState = null;

        // -1 marks a pending dialog; the click handlers replace it with 1 or 2.
        PelnovanMode = -1;
        State.PushState(new GameEnv(null, null, null, null, null, true, null), ref localState);

        text.GetComponent<Text>().text = prompt;
        this.button1.transform.GetChild(0).GetComponent<Text>().text = button1;
        this.button2.transform.GetChild(0).GetComponent<Text>().text = button2;
        this.inputCanvas.enabled = true;
        EventSystem.current.SetSelectedGameObject(null);

        while (PelnovanMode == -1)
        {
            // Yields so clicks can be processed between checks.
            await Task.Yield();
        }
        this.inputCanvas.enabled = false;

        int ret = PelnovanMode;
        State.PopState(ref localState);
        // Reset to 0 after reading the result so the next PelnovanShow works and plain Show clicks run
        // their triggers.
        PelnovanMode = 0;

        return ret;
    }

    public void Show(string text, string button1, string button2, Interactable Button1Trigger, Interactable Button2Trigger)
    {
        this.text.GetComponent<Text>().text = text;
        this.button1.transform.GetChild(0).GetComponent<Text>().text = button1;
        this.button2.transform.GetChild(0).GetComponent<Text>().text = button2;
        this.Button1Trigger = Button1Trigger;
        this.Button2Trigger = Button2Trigger;
        this.inputCanvas.enabled = true;
        // Each Show should be followed by one Hide, which pops this state.
        State.PushState(new GameEnv(null, false, null, false, null, true, null), ref oldState);
        EventSystem.current.SetSelectedGameObject(null);
        this.InteractableMessage.SetActive(false);
    }
}
