/*
 * Checks the interaction steps attached to an Interactable, where each step carries an Index and
 * Interact runs the steps in index order. Some steps stop the chain until a condition holds or a
 * timed effect ends. Actor builds a one-step interactable and Use fires it. Dispenser adds extra
 * numbered steps, so a test can see from the items in State whether the chain got past a given
 * point. Timed effects are checked part way through, and the value reached then is compared with
 * the matching fraction of the target.
 */
using System;
using Pelnovan;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InteractionTests
{
    /// <summary>
    /// Read from the scene on each use, so it follows the message box of whichever Day0 the test
    /// has just loaded.
    /// </summary>
    static string Shown { get { return GameObject.Find("MessageText").GetComponent<Text>().text; } }

    /// <summary>
    /// An Interactable carrying one step, its Start run.
    /// </summary>
    static T Actor<T>(Action<T> setup = null) where T : IInteraction
    {
        var go = Scenes.Make("Actor");
        go.AddComponent<Interactable>();
        var step = go.AddComponent<T>();
        setup?.Invoke(step);
        // setup has already run, so the step's Start sees the values it set.
        Engine.Step();
        return step;
    }

    static void Use(Component step)
    {
        // Interact is called directly, with no aim or key press.
        step.GetComponent<Interactable>().Interact();
    }

    public static AudioClip Tone(float seconds)
    {
        // A mono clip at 1000 samples per second, so the sample count equals milliseconds: Tone(5)
        // gives 5000 samples, each set to 0.5 by the loop below.
        var clip = AudioClip.Create("tone", (int)(seconds * 1000), 1, 1000, false);
        var data = new float[clip.samples];
        for (int i = 0; i < data.Length; i++) data[i] = 0.5f;
        clip.SetData(data, 0);
        return clip;
    }

    public static ObjectDispenser Dispenser(GameObject go, int index, string item)
    {
        var d = go.AddComponent<ObjectDispenser>();
        // Index places the dispenser in its owner's step order, and five items keep repeated runs
        // from running out.
        d.Index = index;
        d.itemToDispense = item;
        d.itemsAvailable = 5;
        return d;
    }

    [Fact]
    public void J13_StepsRunInIndexOrderUntilABlockingGateThenLoop()
    {
        Engine.Reset();
        Helpers.Day0();
        var go = Scenes.Make("Actor");
        var interactable = go.AddComponent<Interactable>();
        // Steps are added out of index order: index 0 gives a, the gate at 1 needs key, and index
        // 2 gives c.
        Dispenser(go, 0, "a");
        Dispenser(go, 2, "c");
        var gate = go.AddComponent<HasItem>();
        gate.Index = 1;
        gate.hasItem = "key";
        gate.checkFailureMessages = new[] { "Locked.", "Still locked." };
        Engine.Step();

        // The first Interact runs step 0, then stops at the failing gate, which types its first
        // failure message.
        interactable.Interact();
        Assert.True(State.HasItemTimes("a", 1));
        Assert.False(State.HasItem("c"));
        Engine.Run(0.5f);
        Assert.StartsWith("Locked.", Shown);
        // Each further refusal shows the next failure message and wraps after the last, so three
        // tries give Locked., Still locked., Locked.; the chain resumes at the gate, since a stays
        // at one.
        interactable.Interact();
        Engine.Run(0.5f);
        Assert.StartsWith("Still locked.", Shown);
        interactable.Interact();
        Engine.Run(0.5f);
        Assert.StartsWith("Locked.", Shown);
        Assert.False(State.HasItemTimes("a", 2));

        // With the key the gate passes and step 2 gives c; the next Interact loops back to step 0
        // for a second a.
        State.AddItem("key");
        interactable.Interact();
        Assert.True(State.HasItem("c"));
        interactable.Interact();
        Assert.True(State.HasItemTimes("a", 2));
    }

    [Fact]
    public void J13_ShowMessageAdvancesOnPressesOrByTime()
    {
        Engine.Reset();
        Helpers.Day0();
        var layers = State.Envs.Count;
        var show = Actor<ShowMessage>(s =>
        {
            // The empty entry is skipped: one E press moves from first straight to second.
            s.message = new[] { "first", "", "second" };
            s.OneShot = false;
        });
        Use(show);
        // The shown message holds one extra layer until the final E press.
        Assert.Equal(layers + 1, State.Envs.Count);
        Engine.Run(0.5f);
        Assert.StartsWith("first", Shown);
        Helpers.Press(KeyCode.E);
        Engine.Run(0.5f);
        Assert.Equal("second ", Shown);
        Helpers.Press(KeyCode.E);
        Assert.Equal(layers, State.Envs.Count);
        Assert.False(GameObject.Find("MessageText").GetComponent<mango.Message>().Visible());

        var timed = Actor<ShowMessage>(s =>
        {
            s.message = new[] { "one", "two" };
            // With TimedHide the messages advance by themselves: by 1.2 s the second one shows,
            // and a second later the box is gone and the layer popped.
            s.TimedHide = true;
            s.TimedHideCameraLock = true;
        });
        Use(timed);
        Assert.Equal(layers + 1, State.Envs.Count);
        Engine.Run(1.2f);
        Assert.Equal("two ", Shown);
        Engine.Run(1);
        Assert.Equal(layers, State.Envs.Count);
        Assert.False(GameObject.Find("MessageText").GetComponent<mango.Message>().Visible());
    }

    [Fact]
    public void J13_ObjectDispenserGivesItsItemsAndCanDeactivate()
    {
        Engine.Reset();
        Helpers.Day0();
        var dispenser = Actor<ObjectDispenser>(d =>
        {
            d.itemToDispense = "coin";
            // Only two items exist, so the third Use adds nothing; the dispenser's message is on
            // screen afterward.
            d.itemsAvailable = 2;
            d.message = "Coins!";
        });
        Use(dispenser);
        Use(dispenser);
        Use(dispenser);
        Assert.True(State.HasItemTimes("coin", 2));
        Assert.False(State.HasItemTimes("coin", 3));
        Engine.Run(0.5f);
        Assert.StartsWith("Coins!", Shown);

        var parent = Scenes.Make("Shelf");
        var once = Actor<ObjectDispenser>(d =>
        {
            d.itemToDispense = "box";
            d.deactivateAfterDispensing = true;
            // Parented under Shelf in setup; after one use the dispenser's own object is
            // deactivated.
            d.transform.parent = parent.transform;
        });
        once.GetComponent<Interactable>().Interact();
        Assert.True(State.HasItem("box"));
        Assert.False(once.gameObject.activeSelf);
    }

    [Fact]
    public void J13_RemoveItemReplaceMessagesAndEndLoop()
    {
        Engine.Reset();
        Helpers.Day0();
        State.AddItem("apple");
        // RemoveItem takes the named item out of the inventory.
        Use(Actor<RemoveItem>(r => r.ItemToRemove = "apple"));
        Assert.False(State.HasItem("apple"));

        var replace = Actor<ReplaceMessages>(r => r.Message = new[] { "new" });
        Use(replace);
        // ReplaceMessages overwrites the Interactable's own Message array.
        Assert.Equal("new", replace.GetComponent<Interactable>().Message[0]);

        var end = Actor<EndLoop>(e =>
        {
            e.replaceMessages = true;
            e.Message = new[] { "after" };
            e.message = "The end.";
        });
        var interactable = end.GetComponent<Interactable>();
        // EndLoop turns off Loop on its Interactable, swaps in its Message array because
        // replaceMessages is set, and types its own message.
        interactable.Interact();
        Assert.False(interactable.Loop);
        Assert.Equal("after", interactable.Message[0]);
        Engine.Run(0.5f);
        Assert.Equal("The end. ", Shown);
    }

    [Fact]
    public void J13_ActiveInactiveSteps()
    {
        Engine.Reset();
        Helpers.Day0();
        var tree = Scenes.Make("Tree");
        var leaf = Scenes.Make("Leaf", tree.transform);
        var renderer = leaf.AddComponent<MeshRenderer>();
        var box = leaf.AddComponent<BoxCollider>();
        var sphere = leaf.AddComponent<CharacterController>();
        // GameObjectActiveInactive works on components below the target: the leaf's renderer and
        // box collider are disabled, but the CharacterController stays enabled and the leaf stays
        // active.
        Use(Actor<GameObjectActiveInactive>(g => g.GameObjectToToggle = tree));
        Assert.False(renderer.enabled || box.enabled);
        Assert.True(sphere.enabled && leaf.activeSelf);

        // gameobjectactiveinactive2 instead deactivates the target object itself.
        Use(Actor<gameobjectactiveinactive2>(g => g.GameObjectToToggle = tree));
        Assert.False(tree.activeSelf);

        var timed = Actor<timedactiveinactive>(t =>
        {
            t.GameObject = tree;
            t.SetTo = true;
        });
        // timedactiveinactive applies SetTo after a delay between 0.9 and 1.1 s.
        Use(timed);
        Engine.Run(0.9f);
        Assert.False(tree.activeSelf);
        Engine.Run(0.2f);
        Assert.True(tree.activeSelf);
    }

    [Fact]
    public void J13_CantMoveAndSetCanMove()
    {
        Engine.Reset();
        Helpers.Day0();
        var layers = State.Envs.Count;
        // CantMove pushes a layer that forbids moving and rotating; CanLook set in setup keeps
        // looking allowed, and the layer is gone again after 1.1 s.
        Use(Actor<CantMove>(c => c.CanLook = true));
        Assert.False(State.Env.CanMove || State.Env.CanRotate);
        Assert.True(State.Env.CanLook);
        Engine.Run(1.1f);
        Assert.Equal(layers, State.Envs.Count);
        Assert.True(State.Env.CanMove);

        // SetCanMove writes value straight into PlayerMovement2.canMove.
        Use(Actor<SetCanMove>(s => s.value = false));
        Assert.False(PlayerMovement2.canMove);
    }

    [Fact]
    public void J13_ZoomoutGoesToTheTargetAndBack()
    {
        Engine.Reset();
        Helpers.Day0();
        var camera = GameObject.Find("Main Camera");
        var target = Scenes.Make("Target", null, new Vector3(0, 1.8f, 10));
        var zoom = Actor<zoomout>(z =>
        {
            z.Camera = camera;
            z.target = target;
        });
        // The camera travels toward a target 10 units ahead, reaching z near 8 by 0.8 s, then
        // returns to z 0; movement is locked for the trip and given back at the end.
        Use(zoom);
        Assert.False(State.Env.CanMove);
        Engine.Run(0.8f);
        Assert.Equal(8, camera.transform.position.z, 1);
        Engine.Run(1.5f);
        Assert.Equal(0, camera.transform.position.z, 3);
        Assert.True(State.Env.CanMove);
    }

    [Fact]
    public void J13_FadeTintsTheOverlayAndBlocksMeanwhile()
    {
        Engine.Reset();
        Helpers.Day0();
        var fade = Actor<Fade>(f =>
        {
            f.FadeColor = new Color(1, 0, 0, 1);
            f.FadePercentage = 0.8f;
            f.fadeDuration = 1;
        });
        // A dispenser at index 1 shows whether the chain waits for the fade, because its item
        // appears only once blocking clears.
        Dispenser(fade.gameObject, 1, "after fade");
        var overlay = GameObject.Find("ScreenOverlay").GetComponent<Image>();
        Use(fade);
        Engine.Run(0.5f);
        // Alpha ramps toward FadePercentage over fadeDuration: halfway through the one-second fade
        // it is 0.4 of the 0.8 target, and the red of FadeColor is already set.
        Assert.Equal(0.4f, overlay.color.a, 1);
        Assert.Equal(1, overlay.color.r);
        Assert.True(fade.blocking);
        Assert.False(State.HasItem("after fade"));
        Engine.Run(0.6f);
        Assert.Equal(0.8f, overlay.color.a, 3);
        Assert.False(fade.blocking);
        Assert.True(State.HasItem("after fade"));
    }

    [Fact]
    public void J13_PlaySoundFadesIn()
    {
        Engine.Reset();
        Helpers.Day0();
        var play = Actor<PlaySound>(p =>
        {
            p.audioClip = Tone(5);
            // The five-second clip is still playing after the fade; volume reaches 0.4 halfway and
            // the 0.8 target by 1.1 s.
            p.targetVolume = 0.8f;
        });
        Use(play);
        var source = play.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Engine.Run(0.5f);
        Assert.Equal(0.4f, source.volume, 1);
        Engine.Run(0.6f);
        Assert.Equal(0.8f, source.volume, 3);
    }

    [Fact]
    public void J13_StopSoundFadesOutThenStops()
    {
        Engine.Reset();
        Helpers.Day0();
        var speaker = Scenes.Make("Speaker").AddComponent<AudioSource>();
        speaker.clip = Tone(5);
        speaker.Play();
        // StopSound ramps the source's volume from 1 toward 0 over about a second and only then
        // stops playback.
        Use(Actor<StopSound>(s => s.audioSourceObject = speaker.gameObject));
        Engine.Run(0.5f);
        Assert.Equal(0.5f, speaker.volume, 1);
        Assert.True(speaker.isPlaying);
        Engine.Run(0.6f);
        Assert.False(speaker.isPlaying);
        Assert.Equal(0, speaker.volume, 3);
    }

    [Fact]
    public void J13_FadeinAndFadeoutRampAPlayingSource()
    {
        Engine.Reset();
        Helpers.Day0();
        var speaker = Scenes.Make("Speaker").AddComponent<AudioSource>();
        speaker.clip = Tone(5);
        speaker.volume = 0;
        speaker.Play();
        // Fadein raises the playing source from 0 to 1 over about a second; Fadeout takes it back
        // to 0 and leaves it playing.
        Use(Actor<Fadein>(f => f.audioSource = speaker));
        Engine.Run(0.5f);
        Assert.Equal(0.5f, speaker.volume, 1);
        Engine.Run(0.6f);
        Assert.Equal(1, speaker.volume, 3);

        Use(Actor<Fadeout>(f => f.audioSource = speaker));
        Engine.Run(1.1f);
        Assert.Equal(0, speaker.volume, 3);
        Assert.True(speaker.isPlaying);
    }

    [Fact]
    public void J13_TeleporterTriggerDamageAndAchievement()
    {
        Engine.Reset();
        Helpers.Day0(() => Scenes.Make("PlayerHealth").AddComponent<PlayerHealth>());
        var destination = Scenes.Make("Destination", null, new Vector3(60, 1, 0));
        var teleporter = Scenes.Make("Teleporter", null, new Vector3(0, 1, 1)).AddComponent<Telepotrterr>();
        teleporter.player = GameObject.Find("playa").GetComponent<CharacterController>();
        teleporter.destination = destination;
        // requiresTrigger keeps the teleporter from moving the player on its own; the player at x
        // 0 reaches the destination's x 60 only when TeleporterTrigger fires.
        teleporter.requiresTrigger = true;
        Engine.Step();
        Assert.Equal(0, teleporter.player.transform.position.x);
        Use(Actor<TeleporterTrigger>(t => t.teleporterToTrigger = teleporter.gameObject));
        Assert.Equal(60, teleporter.player.transform.position.x);

        // 30 damage leaves 70, so health starts at 100 here.
        Use(Actor<DealDamage>(d => d.damageToDeal = 30));
        Assert.Equal(70, GameObject.Find("PlayerHealth").GetComponent<PlayerHealth>().health);

        // Initialize must succeed before GrantAchievement is used, and the achievement is then
        // read back through SteamUserStats.
        Assert.True(SteamManager.Initialize(480));
        Use(Actor<GrantAchievement>(g => g.achievementToGrant = "FIRST_STEPS"));
        bool achieved;
        Assert.True(SteamUserStats.GetAchievement("FIRST_STEPS", out achieved) && achieved);
    }

    [Fact]
    public void J13_TextInputGoesOnWithTheRightPassword()
    {
        Engine.Reset();
        Helpers.Day0();
        var text = Actor<TextInput>(t =>
        {
            t.KeypadStrings = new[] { "1", "2", "3" };
            t.password = "12";
            t.checkFailureMessages = new[] { "Wrong code." };
        });
        // The prize dispenser at index 1 runs only once the typed value matches password.
        Dispenser(text.gameObject, 1, "prize");
        var input = GameObject.Find("Text Input").GetComponent<TextInputHandler>();

        Use(text);
        Assert.True(input.Visible());
        // KeypadButton1 carries 2, so this attempt enters 2 alone and gets the single failure
        // message.
        Helpers.Click("KeypadButton1");
        Helpers.Click("Enter");
        Helpers.Until(() => !input.Visible());
        Engine.Run(0.5f);
        Assert.Equal("Wrong code. ", Shown);
        Assert.False(State.HasItem("prize"));

        Use(text);
        // Button0 then Button1 enters 12, which matches and lets the chain go on to the prize.
        Helpers.Click("KeypadButton0");
        Helpers.Click("KeypadButton1");
        Helpers.Click("Enter");
        Helpers.Until(() => State.HasItem("prize"));
    }
}
