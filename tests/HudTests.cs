/*
 * Drives the heads-up display of a loaded day0 scene and checks what the player sees: the typed
 * message box, the yes/no dialog, the look-at prompts, the keypad and the map overlay. Each test
 * starts with Engine.Reset and Helpers.Day0. It then advances simulated time with Engine.Run or
 * Engine.Step and feeds input through Helpers.Press and Helpers.Click. Many checks compare
 * State.Envs.Count with a count taken earlier, because an open message or dialog holds a layer on
 * that stack and closing it must pop exactly that layer.
 */
using System.Linq;
using mango;
using Pelnovan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    /// <summary>
    /// Both properties look the objects up by name on every read, so they follow whatever scene
    /// Engine.Reset and Helpers.Day0 have just built rather than holding a reference from an
    /// earlier scene.
    /// </summary>
    static Message Messaging { get { return GameObject.Find("MessageText").GetComponent<Message>(); } }
    static string Shown { get { return GameObject.Find("MessageText").GetComponent<Text>().text; } }

    [Fact]
    public void J11_MessageTypesWordByWordLocksAndCloses()
    {
        Engine.Reset();
        Helpers.Day0();
        var owner = new object();
        // The first word appears at once with a trailing space, and while this message is up,
        // looking and walking are both switched off.
        Messaging.TypeMessage(owner, "one two three", true, "Ann");
        Assert.Equal("one ", Shown);
        Assert.Equal("Ann", GameObject.Find("MessageSpeaker").GetComponent<Text>().text);
        Assert.False(MouseLook.rotateEnabled);
        Assert.False(PlayerMovement2.canMove);
        // Half a second is enough to type all three words; after that a newline and a run of dots
        // follow, and the dots keep growing, which the length comparison after the next run
        // checks.
        Engine.Run(0.5f);
        Assert.StartsWith("one two three\n.", Shown);
        var dots = Shown.Length;
        Engine.Run(0.5f);
        Assert.True(Shown.Length > dots);

        // Unfocused only closes the message for the object that opened it: a fresh object leaves
        // it visible, while the owner hides the box and its image and gives look and movement
        // back.
        Messaging.Unfocused(new object());
        Assert.True(Messaging.Visible());
        Messaging.Unfocused(owner);
        Assert.False(Messaging.Visible());
        Assert.False(GameObject.Find("MessageBox").GetComponent<Image>().enabled);
        Assert.True(MouseLook.rotateEnabled && PlayerMovement2.canMove);

        // A message typed with false leaves movement allowed, and an empty message hides the box
        // at once, without any Engine.Run.
        Messaging.TypeMessage(owner, "last", false);
        Engine.Run(0.5f);
        Assert.Equal("last ", Shown);
        Messaging.TypeMessage(owner, "", false);
        Assert.False(Messaging.Visible());
        Assert.True(PlayerMovement2.canMove);
    }

    [Fact]
    public void PelnovanMessageWaitsForFocusOrTimeout()
    {
        Engine.Reset();
        Helpers.Day0();
        var layers = State.Envs.Count;
        // PelnovanTypeMessage is a coroutine, so it is started on the Message component; it holds
        // one extra State.Envs layer for as long as the text stays up.
        Messaging.StartCoroutine(Messaging.PelnovanTypeMessage(this, "press on", false));
        Assert.Equal(layers + 1, State.Envs.Count);
        // Without a timeout the text is still up after a full second, and only the E press closes
        // it and pops the layer.
        Engine.Run(1);
        Assert.True(Messaging.Visible());
        Helpers.Press(KeyCode.E);
        Assert.False(Messaging.Visible());
        Assert.Equal(layers, State.Envs.Count);

        // With the final argument 1, the E press at 0.5 s leaves the message up; it closes on its
        // own once the one-second timeout has passed at 1.1 s, and its layer is popped then too.
        Messaging.StartCoroutine(Messaging.PelnovanTypeMessage(this, "timed", true, "", 1));
        Engine.Run(0.5f);
        Helpers.Press(KeyCode.E);
        Assert.True(Messaging.Visible());
        Engine.Run(0.6f);
        Assert.False(Messaging.Visible());
        Assert.Equal(layers, State.Envs.Count);
    }

    [Fact]
    public void J12_DialogMessageRunsTheChosenTrigger()
    {
        Engine.Reset();
        Helpers.Day0(() =>
        {
            var note = GameObject.Find("Note").GetComponent<Interactable>();
            // A message starting with ## is shown as a dialog: here the second line is the
            // question and the next two lines label Button1 and Button2.
            note.Message = new[] { "##\nOpen the barn?\nSure\nNo way" };
            var yes = Scenes.Make("Yes").AddComponent<Interactable>();
            var gift = yes.gameObject.AddComponent<ObjectDispenser>();
            gift.itemToDispense = "barn key";
            // Button1Trigger is the Yes interactable, whose dispenser gives the barn key when
            // Button1 runs it.
            note.Button1Trigger = yes;
        });
        var layers = State.Envs.Count;
        Helpers.Press(KeyCode.E);
        // The first child of Dialog holds the Canvas whose enabled flag is the dialog's
        // visibility.
        var dialog = GameObject.Find("Dialog").transform.GetChild(0);
        Assert.True(dialog.GetComponent<Canvas>().enabled);
        Assert.Equal("Open the barn?", dialog.Find("Text").GetComponent<Text>().text);
        Assert.Equal("No way", dialog.Find("Button2").GetComponentInChildren<Text>().text);
        // The look-at prompt object is gone while the dialog is up and is back once a button
        // closes it.
        Assert.Null(GameObject.Find("InteractableMessage"));

        Helpers.Click("Button1");
        Assert.False(dialog.GetComponent<Canvas>().enabled);
        Assert.True(State.HasItem("barn key"));
        Assert.NotNull(GameObject.Find("InteractableMessage"));
        // The dialog's layer goes; the focus layer below it stays, and the player can look again.
        Assert.Equal(layers + 1, State.Envs.Count);
        Assert.True(State.Env.CanLook);
        // The remaining E press releases focus on the note and drops the layer count back to where
        // it started.
        Helpers.Press(KeyCode.E);
        Assert.Equal(layers, State.Envs.Count);
    }

    [Fact]
    public void J12_LookAtPromptsFollowTheAimAndOverlays()
    {
        Engine.Reset();
        Text second = null;
        Helpers.Day0(() =>
        {
            var prompt = Scenes.Make("Prompt1");
            prompt.AddComponent<InteractableMessage1>();
            // second is captured inside the setup callback that Day0 runs while building the
            // scene; the later checks expect it to carry the same text and enabled state as the
            // main prompt.
            second = Scenes.Label("Text", Scenes.Canvas("Canvas", prompt.transform, true), "");
        });
        var prompt = GameObject.Find("InteractableMessage").transform.GetChild(0).GetChild(0).GetComponent<Text>();
        var note = GameObject.Find("Note").GetComponent<Interactable>();
        // One step lets the aim land on the note, whose own LookAtMessage becomes the prompt text.
        Engine.Step();
        Assert.True(prompt.enabled && second.enabled);
        Assert.Equal("Read the note", prompt.text);
        Assert.Equal("Read the note", second.text);

        // An empty LookAtMessage falls back to the default prompt on the next step.
        note.LookAtMessage = "";
        Engine.Step();
        Assert.Equal("Press E to Interact", prompt.text);
        Assert.Equal("Press E to Interact", second.text);

        // While a message is up, the main prompt's whole object is deactivated, but the extra
        // label is only disabled.
        Messaging.TypeMessage(note, "busy", false);
        Engine.Run(0.1f);
        Assert.False(prompt.gameObject.activeSelf);
        Assert.False(second.enabled);
        // Unfocused with null takes the note's message down here, and the prompt object is active
        // again within 0.1 s.
        Messaging.Unfocused(null);
        Engine.Run(0.1f);
        Assert.True(prompt.gameObject.activeSelf);

        // Shrinking InteractionRadious to 1 puts the note out of reach from where the player
        // stands, so both prompts switch off.
        note.InteractionRadious = 1;
        Engine.Step();
        Assert.False(prompt.enabled || second.enabled);
    }

    [Fact]
    public void J15_DialogShowAndPelnovanShow()
    {
        Engine.Reset();
        Helpers.Day0();
        var dialog = GameObject.Find("Dialog").GetComponent<DialogHandler>();
        var layers = State.Envs.Count;

        var no = Scenes.Make("No").AddComponent<Interactable>();
        no.gameObject.AddComponent<ObjectDispenser>().itemToDispense = "no";
        // The step lets the new interactable's Start run before Show is given it as the Button2
        // trigger.
        Engine.Step();
        // The dialog makes the cursor visible; Button2 runs the No trigger, which dispenses its
        // item, and the layer count ends where it began.
        dialog.Show("Sure?", "Yes", "No", null, no);
        Assert.True(dialog.Visible());
        Assert.True(Cursor.visible);
        dialog.Button2Click();
        Assert.False(dialog.Visible());
        Assert.True(State.HasItem("no"));
        Assert.Equal(layers, State.Envs.Count);

        // PelnovanShow returns a task; a second call while the dialog is still up returns a
        // faulted task and leaves the first question in place.
        var choice = dialog.PelnovanShow("Which?", "A", "B");
        Assert.True(dialog.Visible());
        var second = dialog.PelnovanShow("Again?", "A", "B");
        Assert.True(second.IsFaulted);
        // The short run before the click and Helpers.Until after it let the awaited task finish;
        // the result is the button number, 2 here and 1 below.
        Engine.Run(0.1f);
        dialog.Button2Click();
        Helpers.Until(() => choice.IsCompleted);
        Assert.Equal(2, choice.Result);
        Assert.False(dialog.Visible());
        Assert.Equal(layers, State.Envs.Count);

        choice = dialog.PelnovanShow("Which?", "A", "B");
        dialog.Button1Click();
        Helpers.Until(() => choice.IsCompleted);
        Assert.Equal(1, choice.Result);
    }

    [Fact]
    public void J16_KeypadShowsKeysAndReturnsTheTypedValue()
    {
        Engine.Reset();
        Helpers.Day0();
        var input = GameObject.Find("Text Input").GetComponent<TextInputHandler>();
        // Each string becomes one key, named KeypadButton0 upward in array order, so three strings
        // give buttons 0 to 2 and no KeypadButton3.
        var task = input.GetInput(new[] { "A", "B", "C" });
        Assert.True(input.Visible());
        Assert.Equal("B", GameObject.Find("KeypadButton1").GetComponentInChildren<Text>().text);
        Assert.Null(GameObject.Find("KeypadButton3"));

        // Clicks append each key's text in click order: Button1 then Button0 gives B then A.
        Helpers.Click("KeypadButton1");
        Helpers.Click("KeypadButton0");
        Assert.Equal("BA", GameObject.Find("InputField").GetComponent<InputField>().text);
        // Typing alone never completes the task; only Enter does, and it also hides the keypad.
        Engine.Run(0.2f);
        Assert.False(task.IsCompleted);
        Helpers.Click("Enter");
        Helpers.Until(() => task.IsCompleted);
        Assert.Equal("BA", task.Result);
        Assert.False(input.Visible());
    }

    [Fact]
    public void J17_MapOpensOnlyWhenAllowedAndFollowsThePlayer()
    {
        Engine.Reset();
        Helpers.Day0();
        var map = GameObject.Find("Map Overlay").GetComponent<MapOverlay>();
        // M does nothing without the map item; with it, movement must also be allowed and the top
        // layer must not be in Cinematic mode.
        Helpers.Press(KeyCode.M);
        Assert.False(map.Visible());

        State.AddItem("map");
        PlayerMovement2.canMove = false;
        Helpers.Press(KeyCode.M);
        Assert.False(map.Visible());
        PlayerMovement2.canMove = true;
        FlatGameEnv cinematic = null;
        // PushState fills cinematic with the pushed layer so that PopState removes exactly that
        // one.
        State.PushState(new GameEnv(gameMode: GameMode.Cinematic), ref cinematic);
        Helpers.Press(KeyCode.M);
        Assert.False(map.Visible());
        State.PopState(ref cinematic);

        Helpers.Press(KeyCode.M);
        Assert.True(map.Visible());
        // Opening the map switches the current GameMode to MapOverlay, and closing it puts Ingame
        // back.
        Assert.Equal(GameMode.MapOverlay, State.Env.GameMode);
        // The marker follows the player after a step: world x 20 and z -40 become local 40 and
        // -80, so both are doubled and world z maps onto the image's y.
        GameObject.Find("playa").transform.position = new Vector3(20, 1, -40);
        Engine.Step();
        var image = map.transform.GetChild(0).Find("Map");
        Assert.Equal("farm", image.GetComponent<Image>().sprite.name);
        var marker = image.Find("Player Indicator").localPosition;
        Assert.Equal(40, marker.x, 3);
        Assert.Equal(-80, marker.y, 3);

        Helpers.Press(KeyCode.M);
        Assert.False(map.Visible());
        Assert.Equal(GameMode.Ingame, State.Env.GameMode);
    }
}
