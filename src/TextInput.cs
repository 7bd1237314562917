/*
 * Blocks an interaction sequence behind a password. Interact awaits text from the TextInputHandler
 * found at Start; a match unblocks the sequence and moves the parent Interactable to its next
 * step, while a mismatch keeps blocking and types the next failure message.
 */
using UnityEngine;

public class TextInput : IInteraction
{
    public bool ShowHasMoreIndicator = true;
    private int inspectionCounter = -1;
    public string[] KeypadStrings = new string[10];
    public string text = "";
    public string password = "TEST";
    private TextInputHandler passwordInput;
    private mango.Message messaging;
    public string[] checkFailureMessages;

    /// <summary>
    /// As an async void method, it hands control back at the first await with blocking already
    /// true; an empty password leaves it true and does nothing else.
    /// </summary>
    public override async void Interact(GameObject parent)
    {
        blocking = true;

        if (!password.Equals(""))
        {
            if(await passwordInput.GetInput(KeypadStrings) == password) {
                blocking = false;
                // Raising the counter before calling Interact makes the parent run the interaction
                // after this one.
                parent.GetComponent<Interactable>().interactionCounter++;
                parent.GetComponent<Interactable>().Interact();
            } else {
                blocking = true;
                Focused();
            }
        }
    }

    public void Focused(string externalMessage = "")
    {
        if (externalMessage.Length > 0)
        {
            messaging.TypeMessage(this, externalMessage, this.ShowHasMoreIndicator, "");
        }
        else
        {
            inspectionCounter++;
            // Needs at least one failure message. The index cycles as in HasItem: with three
            // messages, 0 and 1 may show the more indicator and 2 never does.
            string message = checkFailureMessages[inspectionCounter % checkFailureMessages.Length];
            bool hasMore = false;
            if (inspectionCounter % checkFailureMessages.Length < checkFailureMessages.Length - 2)
            {
                hasMore = true;
            }
            else if (inspectionCounter % checkFailureMessages.Length == checkFailureMessages.Length - 2 && checkFailureMessages[checkFailureMessages.Length - 1] != "")
            {
                hasMore = true;
            }
            // it will type message if it's focused, if condition wasn't met
            messaging.TypeMessage(this, message, hasMore && this.ShowHasMoreIndicator, "");
        }
    }

    // Start is called before the first frame update
    void Start() {
        passwordInput = GameObject.Find("Text Input").GetComponent<TextInputHandler>();
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
    }

    // Update is called once per frame
    void Update(){}
}
