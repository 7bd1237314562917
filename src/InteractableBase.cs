/*
 * Shows a sequence of text messages when the object is focused, and runs its IInteraction
 * components when it is used. Focused pushes a game state whose handler is OnInteraction, then
 * shows the first message. Each later OnInteraction call shows the next message, or waits while
 * text is still typing, and pops the state once ShowMessage runs out. Interact runs the sibling
 * IInteraction components in Index order and keeps its place in interactionCounter between calls.
 */
using System;
using System.Linq;
using UnityEngine;
using Pelnovan;

public class InteractableBase : MonoBehaviour, IInteractionMessages
{
    public mango.Message messaging;
    [TextArea(3, 10)]
    public string[] Message;
    public int InteractionRadious = 10;
    public int ActionAvailableAfter = -1;
    public int ActionAvailableBefore = -1;

    public string SpeakerName = "";
    public bool ShowHasMoreIndicator = true;
    public bool AlwaysShowHasModeIndicator = false;

    [Multiline]
    public string LookAtMessage = "";

    int inspectionCounter = 0;
    public int interactionCounter = 0;

    DialogHandler dialogHanlder;
    public Interactable Button1Trigger;
    public Interactable Button2Trigger;

    public bool Loop = true;

    public delegate void OnFocus(string[] Message, string lookAtMeesage);
    public event OnFocus OnFocusEvent;

    public virtual string[] GetMessages()
    {
        return Message;
    }

    // Start is called before the first frame update
    void Start()
    {
        dialogHanlder = GameObject.Find("Dialog").GetComponent<DialogHandler>();

        if (messaging is null) {
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    InteractionDelegate OnInteraction()
    {
        // Returns itself while text is still typing or a message was shown; once ShowMessage
        // returns false, it pops the state pushed in Focused and returns null.
        if (messaging.NonPelnovanIsTyping || ShowMessage())
        {
            return OnInteraction;
        }
        else
        {
            State.PopState(ref oldState);
            return null;
        }
    }

    public bool ShowMessage() {
        OnFocusEvent?.Invoke(Message, LookAtMessage);

        if (Message.Length > 0)
        {
            // At the end the counter resets so the next focus starts over, and false tells the
            // caller to pop its state.
            if (inspectionCounter == Message.Length)
            {
                inspectionCounter = 0;
                messaging.Unfocused(this);
                return false;
            }

            var msg = Message[inspectionCounter++];

            // Empty entries are skipped ahead of time, so lastMsg is already true when only empty
            // entries remain. For {"a","","b"}, showing "a" moves the counter from 1 to 2, so
            // lastMsg is false.
            while(inspectionCounter < Message.Length && Message[inspectionCounter].Length==0) {
                inspectionCounter++;
            }
            bool lastMsg = inspectionCounter == Message.Length;

            // if it is a dialog message
            if (msg.StartsWith("##"))
            {
                // A "##" entry is split into lines with empty ones dropped: the first line is
                // skipped, the last two become the button labels and the lines between form the
                // statement, so it needs at least three lines.
                var lines = msg.Split(new string[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                var statement = string.Join("\n", lines.Skip(1).Take(lines.Length - 3));
                var yes = lines[lines.Length - 2];
                var no = lines[lines.Length - 1];

                dialogHanlder.Show(statement, yes, no, Button1Trigger, Button2Trigger );
            }
            else
            {
                messaging.TypeMessage(this, message: msg, hasMore: (!lastMsg || AlwaysShowHasModeIndicator) && ShowHasMoreIndicator, speaker: SpeakerName);                
            }

            return true;
        }

        return false;
    }

    public void Focused()
    {
        // Pushed before the first message, so a "##" dialog's layer lies above it; popped again
        // when no message was shown, matching the pop in OnInteraction.
        State.PushState(new GameEnv(null, false, false, null, OnInteraction, null, null), ref oldState);
        if (!ShowMessage())
        {
            State.PopState(ref oldState);
        }
    }

    FlatGameEnv oldState;

    public int GetInteractionsCount() {
        return gameObject.GetComponents<IInteraction>().Length;
    }

    public void Interact()
    {
        inspectionCounter = 0;

        IInteraction[] Interactions = gameObject.GetComponents<IInteraction>();

        // sorting is needed in case one interaction is (blocking==false)
        // because it would execute the interaction on first focus
        if (Interactions.Length>0)
        {
            Array.Sort(Interactions, (IInteraction x, IInteraction y) =>  {
                return x.Index.CompareTo(y.Index);
            });
        }

        // A blocking interaction ends the pass without advancing interactionCounter, so the next
        // call starts at that same interaction; non-blocking ones run in one pass and advance the
        // counter.
        while (interactionCounter < Interactions.Length)
        {
            var interaction = Interactions[interactionCounter];

            interaction.Interact(gameObject);

            if (interaction.blocking)
            {
                break;
            }

            interactionCounter++;
        }

        if (Loop && interactionCounter == Interactions.Length)
        {
            interactionCounter = 0;
        }
    }
}
