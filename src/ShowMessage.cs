using Pelnovan;
using Ink.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/* Uses the Message.cs function located in scripts > Misc */
public class ShowMessage : IInteraction, IInteractionMessages
{   
    private mango.Message messaging;
    private float timeToGo;                 //currentselected waits for this seconds
    public bool ShowHasMoreIndicator = true;    //if it shows "..." when it is the last message
    public string SpeakerName="";               //Name of the speaker
    [Multiline]
    public string[] message;                    //Message
    private int message_i=0;                    //current message being displayed
    public float time = 1.0f;                   //time until next message will display
    public bool OneShot = true;                 //when message arrays end will loop for first message again
    public bool AlwaysShowHasMoreIndicator;     
    public bool TimedHide;                      //after been displayed and timer counting it will hide
    public bool TimedHideCameraLock;            //same but it will not allow to use look straight after been shown
    private FlatGameEnv oldState;               //Game Env for the player

    public string[] GetMessages()
    {
        return message;
    }

    /*Displays the message while setting object to blocking*/
    public override void Interact(GameObject parent)
    {
        // An empty array does nothing and pushes no state.
        if(message.Length > 0) {
            NextMesagge(); //first message displayed
            // With TimedHide, Update advances messages on a timer and state is pushed only with
            // TimedHideCameraLock. Without TimedHide, the pushed state passes OnInteraction as the
            // handler for further presses.
            if(TimedHide){ 
                timeToGo=time; //the time that will pass until it is hidden
                if(TimedHideCameraLock)
                    State.PushState(new GameEnv(null, false, false, null, OnInteraction), ref oldState);
                //creates an enviroment in which the player cannot move because of the text been displayed
            }               
            else
                State.PushState(new GameEnv(null, false, false, null, OnInteraction), ref oldState);
        }
    }

    /// <summary>
    /// Returning itself keeps this handler for the next press. While messaging.NonPelnovanIsTyping
    /// is true, a press does not advance. At the end it pops the state and returns null.
    /// </summary>
    private InteractionDelegate OnInteraction(){
        if(messaging.NonPelnovanIsTyping || NextMesagge()){ //while the messsage is not over it will display another char
            return OnInteraction;
        }

        State.PopState(ref oldState);
        return null;
    }    

    // Start is called before the first frame update
    void Start()
    {
        if (messaging == null)
            messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();    //Finds the message text box component attached to the Message Text Game Object
    }

    bool NextMesagge(){ //functions that will display next message
        // At the end of the array the index resets to 0 for the next run and the box is unfocused.
        // false tells callers the messages are over.
        if(message_i == message.Length){   //when it hits the end of the array return i to 0
            message_i=0;
            messaging.Unfocused(this);
            return false;
        } else {
            string msg = message[message_i++];

            //Make sure there is a message
            while(message_i < message.Length && message[message_i].Length == 0){
                ++message_i;
            }

            //Whether we're at the last message
            bool atLast = message_i == message.Length;

            // The indicator needs ShowHasMoreIndicator and either more messages or
            // AlwaysShowHasMoreIndicator.
            messaging.TypeMessage(this, msg, (!atLast || AlwaysShowHasMoreIndicator) && ShowHasMoreIndicator, SpeakerName);
        }

        return true;
    }

    // Update is called once per frame
    void Update(){
        if(TimedHide){
            if(timeToGo > 0.0f) {
                timeToGo-=Time.deltaTime;
                // Fires once when the countdown crosses zero. After the last message timeToGo
                // stays negative, so this stops until the next Interact.
                if(timeToGo<0.0f){
                    if(NextMesagge())
                    {
                        timeToGo=time;
                    }
                    else
                    {
                        if (TimedHideCameraLock)
                        {
                            State.PopState(ref oldState);
                        }
                    }
                }
            }
        }
    }
}
