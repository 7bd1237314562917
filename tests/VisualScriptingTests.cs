/*
 * Builds Bolt flow graphs in code around the game's visual-scripting units and drives them through
 * the day0 scene. Machine resets the engine, loads day0 with a FlowMachine whose graph starts at a
 * Go event unit, and stores that machine in a static field; Fire then raises the "go" hook on it.
 * Most branches end in DispenseItem units added by Give, so the path that ran is read back as item
 * counts through Count. Add puts a unit into a graph and copies an anonymous object's properties
 * into its port defaults, which sets value inputs without wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using Pelnovan;
using Pelnovan.Behaviors;
using Pelnovan.Hacks;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VisualScriptingTests
{
    /// <summary>
    /// An event unit on the "go" hook of its own machine. Every graph built by Machine starts at
    /// its trigger output.
    /// </summary>
    class Go : MachineEventUnit<int>
    {
        protected override string hookName { get { return "go"; } }
    }

    /// <summary>
    /// Sets a value on the flow for the units after it to read.
    /// </summary>
    class Source : Unit
    {
        public object value;
        public ControlInput enter;
        public ControlOutput exit;
        public ValueOutput output;

        protected override void Definition()
        {
            // The lambda reads exit and output only when the unit runs, so assigning them after
            // this call still works.
            enter = ControlInput("enter", f =>
            {
                f.SetValue(output, value);
                return exit;
            });
            exit = ControlOutput("exit");
            // Typed as object so the unit can pass any value, such as the lists used for
            // MultiActivivateEnable.
            output = ValueOutput<object>("value");
        }
    }

    /// <summary>
    /// Set by Machine and read by Fire and by the tests that start flows by hand.
    /// </summary>
    static FlowMachine machine;

    /// <summary>
    /// Adds the unit, then writes each public property of defaults into defaultValues under the
    /// property's name. The names must match the unit's value input keys, such as Item or
    /// LookAtText; null defaults copy nothing.
    /// </summary>
    static T Add<T>(FlowGraph graph, T unit, object defaults = null) where T : Unit
    {
        graph.Add(unit);
        foreach (var p in defaults?.GetType().GetProperties() ?? new System.Reflection.PropertyInfo[0])
            unit.defaultValues[p.Name] = p.GetValue(defaults);
        return unit;
    }

    /// <summary>
    /// A DispenseItem giving the named item, used as a marker that a path ran.
    /// </summary>
    static DispenseItem Give(FlowGraph graph, string item) { return Add(graph, new DispenseItem(), new { Item = item }); }

    /// <summary>
    /// day0 with a machine whose graph starts at a "go" event unit.
    /// </summary>
    static void Machine(Action<FlowGraph, ControlOutput> build)
    {
        Engine.Reset();
        Helpers.Day0(() =>
        {
            var go = Scenes.Make("Machine");
            // Gives the machine's object the interactable component the units use.
            go.AddComponent<PelnovanInteractable>();
            machine = go.AddComponent<FlowMachine>();
            var start = Add(machine.graph, new Go());
            build(machine.graph, start.trigger);
        });
    }

    /// <summary>
    /// The int argument is unused by these graphs; 0 is only there to fill the event's payload.
    /// </summary>
    static void Fire() { EventBus.Trigger(new EventHook("go", machine), 0); }

    /// <summary>
    /// Missing items count as 0; the slot's count is cast to int for the asserts.
    /// </summary>
    static int Count(string item) { return (int)(State.PlayerState.Find(s => s.Name == item)?.Count ?? 0); }

    [Fact]
    public void J23_WaitInteractionStartsFlowsAndRearms()
    {
        Engine.Reset();
        WaitInteraction wait = null;
        Helpers.Day0(() =>
        {
            var statue = Scenes.Make("Statue", null, new Vector3(0, 1.8f, -3));
            statue.AddComponent<BoxCollider>();
            // This trigger box is the proximity zone. Centred at (0,1,-3) in world space with size
            // 4×2×2, it spans x -2 to 2, y 0 to 2 and z -4 to -2.
            var near = statue.AddComponent<BoxCollider>();
            near.isTrigger = true;
            near.center = new Vector3(0, -0.8f, 0);
            near.size = new Vector3(4, 2, 2);
            var graph = statue.AddComponent<FlowMachine>().graph;
            wait = Add(graph, new WaitInteraction { Initial = true, HasProximityCollider = true }, new { LookAtText = "Touch the statue" });
            // Each handler gives its own marker item and then re-enters wait, so the interaction
            // is armed again for the next event.
            foreach (var pair in new[] { (wait.OnFocus, "focused"), (wait.OnInteract, "used"), (wait.OnProxmityExit, "left") })
            {
                var give = Give(graph, pair.Item2);
                graph.Connect(pair.Item1, give.enter);
                graph.Connect(give.exit, wait.enter);
            }
            var named = Add(graph, new DispenseItem());
            graph.Connect(wait.OnProxmityEnter, named.enter);
            // The name of whatever entered the zone becomes the item to give, which is why the
            // player's object name "playa" is counted below.
            graph.Connect(wait.ProximityName, named.Item);
        });
        var layers = State.Envs.Count;
        var prompt = GameObject.Find("InteractableMessage").transform.GetChild(0).GetChild(0).GetComponent<Text>();

        Engine.mouseDelta = new Vector2(5400, 0);
        Engine.Step();
        // Two steps after turning let the look target and the prompt update before they are
        // checked.
        Engine.Step();
        Assert.True(prompt.enabled);
        Assert.Equal("Touch the statue", prompt.text);

        // Two E presses give two focus events and the one mouse click gives one use, and no state
        // layer is left pushed afterwards.
        Helpers.Press(KeyCode.E);
        Helpers.Press(KeyCode.Mouse0);
        Helpers.Press(KeyCode.E);
        Assert.Equal(2, Count("focused"));
        Assert.Equal(1, Count("used"));
        Assert.Equal(layers, State.Envs.Count);

        Engine.mouseDelta = new Vector2(-2700, 0);
        Engine.Step();
        // Turned away, nothing is aimed at and the prompt is no longer the statue's text.
        Assert.Null(mango.MouseLook.ii2LookAt);
        Assert.Equal("Take the map", prompt.text);

        var playa = GameObject.Find("playa").transform;
        // At (0,1,-2) the player touches the zone's z = -2 face; moving to z = 0 below takes it
        // out again, giving one "left".
        playa.position = new Vector3(0, 1, -2);
        Engine.Run(0.1f);
        Assert.Equal(1, Count("playa"));
        playa.position = new Vector3(0, 1, 0);
        Engine.Run(0.1f);
        Assert.Equal(1, Count("left"));

        // With its handlers unregistered, the statue is aimed at within the default radius.
        var statue = GameObject.Find("Statue");
        statue.GetComponent<FlowMachine>().enabled = false;
        Engine.mouseDelta = new Vector2(2700, 0);
        Engine.Step();
        Assert.Same(statue.GetComponent<PelnovanInteractable>(), mango.MouseLook.ii2LookAt);
    }

    [Fact]
    public void J23_StartShowMessageAndEnd()
    {
        Pelnovan.ShowMessage show = null;
        Machine((graph, start) =>
        {
            var begin = Add(graph, new StartInteraction());
            show = Add(graph, new Pelnovan.ShowMessage { Speaker = "Guide", Messages = new[] { "Hello there.", "Bye." } });
            var end = Add(graph, new EndInteraction());
            // StartInteraction and EndInteraction expose their ports under the keys "In" and
            // "Out".
            graph.Connect(start, begin.controlInputs["In"]);
            graph.Connect(begin.controlOutputs["Out"], show.enter);
            graph.Connect(show.exit, end.controlInputs["In"]);
        });
        var layers = State.Envs.Count;
        var text = GameObject.Find("MessageText").GetComponent<Text>();
        Fire();
        Engine.Run(0.5f);
        // The interaction and the message each add a layer, and moving is locked while they are
        // open.
        Assert.Equal(layers + 2, State.Envs.Count);
        Assert.False(State.Env.CanMove);
        Assert.StartsWith("Hello there.\n.", text.text);
        Assert.Equal("Guide", GameObject.Find("MessageSpeaker").GetComponent<Text>().text);
        Helpers.Press(KeyCode.E);
        Engine.Run(0.5f);
        // E moves on to the second message, which has had 0.5 s to appear.
        Assert.Equal("Bye. ", text.text);
        Helpers.Press(KeyCode.E);
        // The last E closes the message and ends the interaction, popping both layers and hiding
        // the text.
        Assert.Equal(layers, State.Envs.Count);
        Assert.False(text.enabled);
    }

    [Fact]
    public void J23_ShowChoiceContinuesAtTheChosenOutputThenAfter()
    {
        Machine((graph, start) =>
        {
            var choice = Add(graph, new ShowChoice { Prompt = "Sure?" });
            graph.Connect(start, choice.enter);
            // The outputs are indexed in button order, so Button2 leads to ChoiceOutputs[1].
            graph.Connect(choice.ChoiceOutputs[0], Give(graph, "yes").enter);
            graph.Connect(choice.ChoiceOutputs[1], Give(graph, "no").enter);
            graph.Connect(choice.After, Give(graph, "after").enter);
        });
        Fire();
        Engine.Step();
        Assert.Equal("Sure?", GameObject.Find("Dialog").transform.GetChild(0).Find("Text").GetComponent<Text>().text);
        Helpers.Click("Button2");
        // After runs once the chosen branch has finished; Until keeps stepping until it has.
        Helpers.Until(() => State.HasItem("after"));
        Assert.True(State.HasItem("no") && !State.HasItem("yes"));
    }

    [Fact]
    public void J23_AskPasswordGivesEachCharacterAKey()
    {
        Machine((graph, start) =>
        {
            // Each character of Keys gets a keypad button, and each string in Passwords gets a
            // Correct output at the same index.
            var ask = Add(graph, new AskPassword { Keys = "123", Passwords = new[] { "12", "3" } });
            graph.Connect(start, ask.enter);
            graph.Connect(ask.Correct[0], Give(graph, "c0").enter);
            graph.Connect(ask.Correct[1], Give(graph, "c1").enter);
            graph.Connect(ask.Wrong, Give(graph, "wrong").enter);
            graph.Connect(ask.After, Give(graph, "after").enter);
        });
        Fire();
        Engine.Step();
        Assert.Equal("1", GameObject.Find("KeypadButton0").GetComponentInChildren<Text>().text);
        Assert.Equal("3", GameObject.Find("KeypadButton2").GetComponentInChildren<Text>().text);
        Assert.Null(GameObject.Find("KeypadButton3"));
        // Button 2 carries "3", which matches Passwords[1] and so leads to Correct[1].
        Helpers.Click("KeypadButton2");
        Helpers.Click("Enter");
        Helpers.Until(() => State.HasItem("after"));
        Assert.True(State.HasItem("c1"));

        Fire();
        Engine.Step();
        // Button 1 carries "2", which matches no password, so Wrong runs; After runs again either
        // way, giving 2.
        Helpers.Click("KeypadButton1");
        Helpers.Click("Enter");
        Helpers.Until(() => Count("after") == 2);
        Assert.True(State.HasItem("wrong"));
    }

    [Fact]
    public void J23_ItemUnitsBranchOnTheInventory()
    {
        Machine((graph, start) =>
        {
            // HasItem takes its item from a field, while CollectItem takes it from a port default
            // through Add.
            var has = Add(graph, new Pelnovan.HasItem { Item = "key" });
            var collect = Add(graph, new CollectItem(), new { Item = "key" });
            graph.Connect(start, has.enter);
            graph.Connect(has.Yes, collect.enter);
            graph.Connect(collect.exit, Give(graph, "door").enter);
            graph.Connect(has.No, Give(graph, "nokey").enter);
        });
        Fire();
        Assert.True(State.HasItem("nokey") && !State.HasItem("door"));
        State.AddItem("key");
        Fire();
        Assert.True(State.HasItem("door"));
        // CollectItem takes the key away once the door path has run.
        Assert.False(State.HasItem("key"));
    }

    [Fact]
    public void J23_TeleportZoomFadeAndAchievementInAWaitInteraction()
    {
        GameObject target = null;
        Machine((graph, start) =>
        {
            var statue = GameObject.Find("Machine");
            // The Machine object gets a solid collider in front of the player so that one E press
            // triggers OnFocus.
            statue.transform.position = new Vector3(0, 1.8f, 2);
            statue.AddComponent<BoxCollider>();
            var wait = Add(graph, new WaitInteraction { Initial = true });
            target = Scenes.Make("Target", null, new Vector3(0, 1.8f, 10));
            target.transform.rotation = Quaternion.Euler(0, 90, 0);
            // Moves the Note object to the target and, with SetRotation, copies the target's 90°
            // turn about y.
            var teleport = Add(graph, new Teleport(), new { Teleportee = GameObject.Find("Note"), Destination = target, SetRotation = true });
            var zoom = Add(graph, new Zoom(), new { Camera = GameObject.Find("Main Camera"), Target = target });
            var fade = Add(graph, new Pelnovan.Fade());
            var grant = Add(graph, new Pelnovan.GrantAchievement { AchievementToGrant = "SEEN" });
            graph.Connect(wait.OnFocus, teleport.enter);
            graph.Connect(teleport.exit, zoom.enter);
            graph.Connect(zoom.exit, fade.enter);
            graph.Connect(fade.exit, grant.enter);
            graph.Connect(grant.exit, wait.enter);
        });
        SteamManager.Initialize(480);
        var camera = GameObject.Find("Main Camera").transform;
        var layers = State.Envs.Count;
        Helpers.Press(KeyCode.E);
        Assert.Equal(target.transform.position, GameObject.Find("Note").transform.position);
        Helpers.Turned(GameObject.Find("Note").transform.rotation, 0, 90, 0);
        Engine.Run(0.8f);
        // Partway through, the camera has moved toward the target at z = 10 and movement is
        // locked.
        Assert.Equal(8, camera.position.z, 1);
        Assert.False(State.Env.CanMove);
        Engine.Run(1.5f);
        // Once the chain has finished, the camera is back at z = 0, the layers are popped and the
        // wait is rearmed.
        Assert.Equal(0, camera.position.z, 3);
        Assert.Equal(layers, State.Envs.Count);
        Assert.True(State.Env.CanMove);
        bool achieved;
        Assert.True(SteamUserStats.GetAchievement("SEEN", out achieved) && achieved);
    }

    [Fact]
    public void J23_SoundUnits()
    {
        AudioSource music = null;
        Machine((graph, start) =>
        {
            music = Scenes.Make("Music").AddComponent<AudioSource>();
            music.clip = InteractionTests.Tone(0.5f);
            var play = Add(graph, new Pelnovan.PlaySound { WaitToFinish = true }, new { AudioClip = InteractionTests.Tone(1) });
            var stop = Add(graph, new Pelnovan.StopSound(), new { GameObject = music.gameObject });
            var wait = Add(graph, new WaitSound(), new { AudioSource = music });
            graph.Connect(start, play.enter);
            graph.Connect(play.exit, Give(graph, "played").enter);
            // This marker's enter is left unconnected; the test starts a flow from its exit so the
            // stop-and-wait chain runs on its own.
            graph.Connect(Give(graph, "x").exit, stop.enter);
            graph.Connect(stop.exit, wait.enter);
            graph.Connect(wait.exit, Give(graph, "waited").enter);
        });
        Fire();
        // PlaySound puts an AudioSource on the machine's object to play its clip.
        var source = machine.GetComponent<AudioSource>();
        Assert.NotNull(source);
        // With WaitToFinish, the 1 s tone holds the flow: "played" is missing at 0.9 s and present
        // at 1.1 s.
        Engine.Run(0.9f);
        Assert.False(State.HasItem("played"));
        Engine.Run(0.2f);
        Assert.True(State.HasItem("played"));

        // StopSound stops the source; WaitSound then waits until a replay reaches the clip's end.
        music.Play();
        // A coroutine flow is used because WaitSound has to wait across frames.
        var flow = Flow.New(new Ludiq.GraphStack(machine).ToReference());
        flow.StartCoroutine(machine.graph.units.OfType<DispenseItem>().First(d => (string)d.defaultValues["Item"] == "x").exit);
        Assert.False(music.isPlaying);
        music.Play();
        // The 0.5 s clip restarted here has not ended at 0.4 s but has by 0.6 s, which releases
        // WaitSound.
        Engine.Run(0.4f);
        Assert.False(State.HasItem("waited"));
        Engine.Run(0.2f);
        Assert.True(State.HasItem("waited"));
    }

    [Fact]
    public void J23_MultiActivivateEnableWithListAndCountedPorts()
    {
        GameObject a = null, b = null, c = null;
        Camera camera = null;
        AudioSource speaker = null;
        Machine((graph, start) =>
        {
            a = Scenes.Make("A");
            b = Scenes.Make("B");
            c = Scenes.Make("C");
            camera = Scenes.Make("Cam").AddComponent<Camera>();
            speaker = Scenes.Make("Speaker").AddComponent<AudioSource>();
            b.SetActive(false);
            var source = Add(graph, new Source { value = new List<GameObject> { a } });
            var lists = Add(graph, new MultiActivivateEnable());
            // The Disable list is given as a list of the port's own type.
            var disable = (System.Collections.IList)Activator.CreateInstance(lists.valueInputs["Disable"].type);
            disable.Add(speaker);
            var behaviours = Add(graph, new Source { value = disable });
            graph.Connect(start, source.enter);
            graph.Connect(source.exit, behaviours.enter);
            graph.Connect(behaviours.exit, lists.enter);
            graph.Connect(source.output, lists.valueInputs["Off GameObjects"]);
            graph.Connect(behaviours.output, lists.valueInputs["Disable"]);
            // Counted ports: each count adds numbered ports, such as "On 0 GameObject", and
            // Disablers adds typed ports, such as "Off 0 Camera".
            var counted = Add(graph, new MultiActivivateEnable
            {
                ActivateCount = 1,
                DeactivateCount = 1,
                Disablers = new Dictionary<Type, int> { { typeof(Camera), 1 } }
            });
            counted.defaultValues["On 0 GameObject"] = b;
            counted.defaultValues["Off 0 GameObject"] = c;
            counted.defaultValues["Off 0 Camera"] = camera;
            graph.Connect(lists.exit, counted.enter);
        });
        Fire();
        // The list unit turns a off and disables speaker; the counted unit turns b on, turns c off
        // and disables the camera.
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
        Assert.False(c.activeSelf);
        Assert.False(camera.enabled);
        Assert.False(speaker.enabled);
    }

    [Fact]
    public void J23_RoundRobinTakesTurnsAndRandomUnitsPickOne()
    {
        Machine((graph, start) =>
        {
            var robin = Add(graph, new RoundRobin { outputCount = 3 });
            var random = Add(graph, new RandomChoice { outputCount = 2 });
            var parallel = Add(graph, new Parallel { outputCount = 2 });
            graph.Connect(start, robin.enter);
            // RoundRobin cycles through its outputs, so four fires go 0, 1, 2, 0, giving r0 twice.
            for (int i = 0; i < 3; i++) graph.Connect(robin.multiOutputs[i], Give(graph, "r" + i).enter);
            graph.Connect(Give(graph, "r").exit, random.enter);
            for (int i = 0; i < 2; i++) graph.Connect(random.multiOutputs[i], Give(graph, "random").enter);
            graph.Connect(Give(graph, "p").exit, parallel.enter);
            for (int i = 0; i < 2; i++) graph.Connect(parallel.multiOutputs[i], Give(graph, "parallel").enter);
            graph.Connect(parallel.next, Give(graph, "next").enter);
        });
        for (int i = 0; i < 4; i++) Fire();
        Assert.Equal(2, Count("r0"));
        Assert.Equal(1, Count("r1"));
        Assert.Equal(1, Count("r2"));

        var units = machine.graph.units.OfType<DispenseItem>().ToList();
        // Each round starts a coroutine flow from the exits of the "r" and "p" markers, whose
        // enters are unconnected, so random choice and parallel run ten times each.
        for (int i = 0; i < 10; i++)
        {
            foreach (var key in new[] { "r", "p" })
            {
                var entry = units.First(d => (string)d.defaultValues["Item"] == key).exit;
                Flow.New(new Ludiq.GraphStack(machine).ToReference()).StartCoroutine(entry);
            }
        }
        Assert.Equal(10, Count("random"));
        Assert.Equal(10, Count("parallel"));
        Assert.Equal(10, Count("next"));
        // A plain Invoke, rather than a coroutine, also reaches next, raising it to 11.
        Flow.New(new Ludiq.GraphStack(machine).ToReference()).Invoke(units.First(d => (string)d.defaultValues["Item"] == "p").exit);
        Assert.Equal(11, Count("next"));
    }

    [Fact]
    public void J10_PelnovanAimWithinRadiusAndTheLaserEvent()
    {
        Engine.Reset();
        GameObject enemy = null;
        Helpers.Day0(() =>
        {
            var far = Scenes.Make("Far", null, new Vector3(0, 1.8f, -3));
            far.AddComponent<BoxCollider>();
            var graph = far.AddComponent<FlowMachine>().graph;
            // Radious 2 keeps this object from responding even while E is held and the view is
            // turned toward it.
            var wait = Add(graph, new WaitInteraction { Initial = true, Radious = 2 });
            graph.Connect(wait.OnFocus, Give(graph, "far").enter);
            enemy = Scenes.Make("Enemy", null, new Vector3(3, 1.8f, 0));
            enemy.AddComponent<BoxCollider>();
            enemy.AddComponent<Enemy>();
            // A mask of ~0 lets the laser hit every layer.
            GameObject.Find("Laser").GetComponent<LazerBeam>().HitMask = ~0;
        });
        string heard = null;
        // Listens for the custom event raised on the enemy and records its name.
        EventBus.Register<CustomEventArgs>(new EventHook("Custom", enemy), args => heard = args.name);

        Engine.mouseDelta = new Vector2(5400, 0);
        Engine.SetKey(KeyCode.E, true);
        Engine.Step();
        Assert.False(State.HasItem("far"));
        Assert.Null(heard);

        Engine.mouseDelta = new Vector2(-2700, 0);
        Engine.Step();
        Assert.Equal("got-hit", heard);
        // The enemy's default 1-unit box is centred at x = 3, so the laser stops at its near face,
        // x = 2.5.
        Assert.Equal(2.5f, GameObject.Find("Laser").GetComponent<LineRenderer>().GetPosition(1).x, 3);
    }
}
