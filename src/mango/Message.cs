/*
 * Shows dialogue in a UI text box, revealing the message word by word at WordsPerSecond and adding
 * a cycling row of dots when more text follows. There are two paths. PelnovanTypeMessage is a
 * coroutine the caller runs; it pushes a game state whose interaction handler ends the message,
 * and pops that state when done. TypeMessage starts _TypeMessage itself and freezes look rotation
 * and movement through static flags until the message is cleared. The busy field holds the context
 * object that owns the box, so Visible, CurrentContext and Unfocused can tell who is speaking.
 * Start must run first, since it finds the text, box and speaker objects every other method uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using Pelnovan;


namespace mango
{
    public class Message : MonoBehaviour
    {
        /// <summary>
        /// The message Text, box Image and speaker Text are enabled and disabled together; all
        /// three are looked up by name in Start.
        /// </summary>
        private GameObject toHide;
        private GameObject toHideBox;
        private GameObject toHideSpeaker;
        /// <summary>
        /// Set by OnInteraction on a Focus press during an untimed PelnovanTypeMessage. It is reset
        /// once typing ends, so a press made while words are still appearing does not close the
        /// message.
        /// </summary>
        private bool PelnovanDone;

        public GameObject cameraObj;
        public GameObject player;
        /// <summary>
        /// The context object that currently owns the box, or null when the box is hidden;
        /// Unfocused compares it by reference.
        /// </summary>
        public object busy;
        /// <summary>
        /// True from the call to TypeMessage until _TypeMessage has revealed its last word.
        /// </summary>
        public bool NonPelnovanIsTyping;
        /// <summary>
        /// At 30, each word waits about 0.033 s, so a 60-word message takes about 2 s to appear.
        /// </summary>
        public float WordsPerSecond = 30;

        void Start()
        {
            toHide = GameObject.Find("MessageText");
            toHideBox = GameObject.Find("MessageBox");
            toHideSpeaker = GameObject.Find("MessageSpeaker");

            // The camera and player are looked up only when they were not assigned in the
            // inspector.
            if (cameraObj == null)
            {
                cameraObj = GameObject.Find("Main Camera");
            }
            if (player == null)
            {
                player = GameObject.Find("playa");
            }

            // A null context always passes the check in Unfocused, so this hides the box and
            // re-enables looking and movement at startup.
            Unfocused(null);
        }

        /// <summary>
        /// Handler for untimed Pelnovan messages: it marks the message done and returns itself, so
        /// MouseLook reinstalls it for the next press.
        /// </summary>
        InteractionDelegate OnInteraction()
        {
            PelnovanDone = true;
            return OnInteraction;
        }
        
        /// <summary>
        /// Handler for timed messages: it does nothing and returns itself, so Focus presses are
        /// consumed while the message waits out its timeout.
        /// </summary>
        InteractionDelegate IgnoreInteraction()
        {
            return IgnoreInteraction;
        }

        public bool Visible()
        {
            return busy != null;
        }

        /// <summary>
        /// The caller must run this as a coroutine. A timeOut of zero waits for the player's press;
        /// any other value closes the message after that many seconds. oldState receives the
        /// previous state so PopState can restore it at the end.
        /// </summary>
        public IEnumerator PelnovanTypeMessage(object context, string message, bool hasMore, string speaker = "", float timeOut = 0)
        {
            FlatGameEnv oldState = null;
            if(timeOut == 0)
                State.PushState(new GameEnv(null, null, null, null, OnInteraction, null, null), ref oldState);
            else
                State.PushState(new GameEnv(null, null, null, null, IgnoreInteraction, null, null), ref oldState);
            busy = context;
            toHide.GetComponent<Text>().enabled = true;
            toHideBox.GetComponent<Image>().enabled = true;
            toHideSpeaker.GetComponent<Text>().enabled = true;
            toHideSpeaker.GetComponent<Text>().text = speaker;
            message = GetLocalizedMessage(message);
            // Strips trailing characters of the platform newline, so the dots line sits directly
            // under the text.
            message = message.TrimEnd(Environment.NewLine.ToCharArray());
            toHide.GetComponent<Text>().text = "";
            // Each word is scheduled 1/WordsPerSecond after the previous one's slot, counted from
            // the start. If a frame runs long, the following words appear without waiting until
            // the schedule catches up.
            Single TimeStart = Time.time;
            // Splitting on single spaces keeps empty entries for repeated spaces, and each of them
            // still takes a time slot.
            foreach (string currentWord in message.Split(' '))
            {
                toHide.GetComponent<Text>().text += currentWord + " ";
                TimeStart = TimeStart + 1f / WordsPerSecond;
                if (Time.time < TimeStart)
                {
                    yield return new WaitUntil(() => Time.time >= TimeStart);
                }
            }
            // Discards any press made during typing, so only a press after the full text is shown
            // ends the message.
            PelnovanDone = false;
            if (hasMore)
            {
                string postfix = ".";
                var TimeForNextDot = Time.time + 0.4f;
                var TimeForTimeOut = Time.time + timeOut;
                // && binds tighter than ||. With no timeout this loops until OnInteraction sets
                // PelnovanDone; with a timeout it loops until timeOut seconds have passed.
                while (timeOut == 0 && !PelnovanDone || timeOut != 0 && Time.time <= TimeForTimeOut)
                {
                    // postfix gains a dot every 0.4 s and resets on reaching six, so the display
                    // cycles from one to five dots.
                    if (postfix.Length == 6)
                        postfix = ".";
                    toHide.GetComponent<Text>().text = message + "\n" + postfix;
                    if (Time.time > TimeForNextDot)
                    {
                        TimeForNextDot = Time.time + 0.4f;
                        postfix += ".";
                    }
                    yield return null;
                }
            }
            else
            {
                // With no further text, this waits either for the timeout or for the player's
                // press.
                if (timeOut != 0)
                    yield return new WaitForSeconds(timeOut);
                else
                    yield return new WaitUntil(() => PelnovanDone);
            }
            // Hides the box, releases ownership and restores the state pushed at the start.
            toHide.GetComponent<Text>().enabled = false;
            toHideBox.GetComponent<Image>().enabled = false;
            toHideSpeaker.GetComponent<Text>().enabled = false;
            busy = null;
            State.PopState(ref oldState);
        }

        /// <summary>
        /// Starts a message that this component manages itself. An empty message closes the box and
        /// restores look rotation and movement instead.
        /// </summary>
        public void TypeMessage(object context, string message, bool hasMore, string speaker = "")
        {
            if (message.Equals(""))
            {

                MouseLook.rotateEnabled = true;
                PlayerMovement2.canMove = true;
                busy = null;
                toHide.GetComponent<Text>().enabled = false;
                toHideBox.GetComponent<Image>().enabled = false;
                toHideSpeaker.GetComponent<Text>().enabled = false;
            }
            else
            {
                busy = context;
                MouseLook.rotateEnabled = false;
                PlayerMovement2.canMove = false;

                toHide.GetComponent<Text>().enabled = true;
                toHideBox.GetComponent<Image>().enabled = true;
                toHideSpeaker.GetComponent<Text>().enabled = true;
            }
            toHideSpeaker.GetComponent<Text>().text = speaker;
            // Stops any coroutine this component started, such as an earlier _TypeMessage still
            // typing or animating dots, before starting the new one.
            StopAllCoroutines();
            NonPelnovanIsTyping = true;
            StartCoroutine(_TypeMessage(context, message, hasMore));
        }

        /// <summary>
        /// Repeats the ownership and lock settings from TypeMessage, then types the message with
        /// the same word schedule as PelnovanTypeMessage.
        /// </summary>
        public IEnumerator _TypeMessage(object context, string message, bool hasMore)
        {

            if (message.Equals(""))
            {

                busy = null;
                MouseLook.rotateEnabled = true;
                PlayerMovement2.canMove = true;
            }
            else
            {
                busy = context;
                MouseLook.rotateEnabled = false;
                PlayerMovement2.canMove = false;
            }
            toHide.GetComponent<Text>().text = "";
            message = GetLocalizedMessage(message);
            message = message.TrimEnd(Environment.NewLine.ToCharArray());
            Single TimeStart = Time.time;
            foreach (string currentWord in message.Split(' '))
            {
                toHide.GetComponent<Text>().text += currentWord + " ";
                TimeStart = TimeStart + 1f / WordsPerSecond;
                if (Time.time < TimeStart)
                {
                    yield return new WaitUntil(() => Time.time >= TimeStart);
                }

            }
            NonPelnovanIsTyping = false;
            if (hasMore)
            {
                string postfix = ".";
                var time = Time.time + 0.4;
                // This loop never exits on its own; it runs until StopAllCoroutines in TypeMessage
                // or Unfocused ends it.
                while (true)
                {
                    if (postfix.Length == 6)
                        postfix = ".";
                    toHide.GetComponent<Text>().text = message + "\n" + postfix;
                    if (Time.time > time)
                    {
                        time = Time.time + 0.4;
                        postfix += ".";
                    }
                    yield return null;
                }
            }
        }

        public object CurrentContext()
        {
            return busy;
        }

        /// <summary>
        /// Closes the box only for its current owner or for a null context. Any other context is
        /// ignored, so one speaker cannot close another's message.
        /// </summary>
        public void Unfocused(object context)
        {
            if (context == busy || context == null)
            {
                MouseLook.rotateEnabled = true;
                PlayerMovement2.canMove = true;
                busy = null;
                toHide.GetComponent<Text>().enabled = false;
                toHideBox.GetComponent<Image>().enabled = false;
                toHideSpeaker.GetComponent<Text>().enabled = false;
                // Ends any typing or dot coroutine started on this component.
                StopAllCoroutines();
            }
        }

        /// <summary>
        /// Returns the message unchanged; both typing paths pass their text through it before
        /// display.
        /// </summary>
        public string GetLocalizedMessage(string message)
        {
            return message;
            
        }
    }
}
