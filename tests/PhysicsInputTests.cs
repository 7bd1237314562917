/*
 * Checks player movement, landing sounds, mouse look and aiming, and scene scripts that react to
 * the player entering colliders: a door and keys, a lift, trigger zones, a pushed body and a car.
 * Input is simulated through Engine.SetKey, Engine.mouseDelta and Helpers.Press, and each check
 * follows a run of simulated time. Several tests add objects inside the Day0 setup callback, so
 * they exist when the scene begins.
 */
using Pelnovan;
using UnityEngine;
using Xunit;

public class PhysicsInputTests
{
    /// <summary>
    /// Holds key and extra for the given time, then releases both and runs one more second so any
    /// coasting counts, and returns the straight-line distance covered.
    /// </summary>
    static float Walk(KeyCode key, float seconds, KeyCode extra = KeyCode.None)
    {
        var start = Helpers.Playa.position;
        Engine.SetKey(key, true);
        Engine.SetKey(extra, true);
        Engine.Run(seconds);
        Engine.SetKey(key, false);
        Engine.SetKey(extra, false);
        Engine.Run(1);
        return Vector3.Distance(start, Helpers.Playa.position);
    }

    [Fact]
    public void J9_WalkingMovesAlongTheAccelRampAndStopsWhenForbidden()
    {
        Engine.Reset();
        Helpers.Day0();
        // Two seconds let the player settle on the floor before the start position is taken.
        Engine.Run(2);
        var start = Helpers.Playa.position;
        var ramp = ScriptableObject.CreateInstance<MovementCurveData>().moveAccelCurve;
        float expected = 0;
        // Expected distance for one second at 60 steps: each step covers 16 times the acceleration
        // curve at that point, divided by 60, so a curve at 1 throughout would give 16 units.
        for (int i = 1; i <= 60; i++) expected += 16 * ramp.Evaluate(i / 60f) / 60;

        Engine.SetKey(KeyCode.W, true);
        Engine.Run(1);
        Assert.InRange(Helpers.Playa.position.z - start.z, expected - 0.3f, expected + 0.3f);
        // The player stays at height 1 while walking, and footsteps play from its AudioSource.
        Assert.Equal(1, Helpers.Playa.position.y, 3);
        Assert.True(Helpers.Playa.GetComponent<AudioSource>().isPlaying);

        FlatGameEnv held = null;
        // A layer with canMove false halts the player where it stands; held receives the pushed
        // layer.
        State.PushState(new GameEnv(canMove: false), ref held);
        var stopped = Helpers.Playa.position;
        Engine.Run(0.5f);
        Assert.Equal(stopped, Helpers.Playa.position);
    }

    [Fact]
    public void BackwardsIsSlowerAndSprintFaster()
    {
        Engine.Reset();
        Helpers.Day0();
        Engine.Run(2);
        var forward = Walk(KeyCode.W, 1.5f);
        var backward = Walk(KeyCode.S, 1.5f);
        var sprint = Walk(KeyCode.W, 1.5f, KeyCode.LeftShift);
        // Backward travel is 65 to 75 percent of forward over the same 1.5 s, and holding
        // LeftShift gives more than 1.8 times forward.
        Assert.InRange(backward / forward, 0.65f, 0.75f);
        Assert.True(sprint > forward * 1.8f);
    }

    [Fact]
    public void HardLandingPlaysTheThudOfTheGroundTag()
    {
        Engine.Reset();
        var wood = Scenes.Silence("wood", 5);
        Helpers.Day0(() => GameObject.Find("FootstepLookup").GetComponent<FootstepLookup>().thudLabelClips = new[]
        {
            new FootstepLookup.LabelClip { label = "default", clip = Scenes.Silence("thud", 0.5f) },
            new FootstepLookup.LabelClip { label = "Wood", clip = wood },
        });
        var thud = GameObject.Find("FallThud").GetComponent<AudioSource>();

        GameObject.Find("Floor").tag = "Wood";
        // A drop from height 6 counts as a hard landing, and FallThud plays the clip whose label
        // matches the floor's tag.
        Helpers.Playa.position = new Vector3(0, 6, 0);
        Engine.Run(1.5f);
        Assert.Same(wood, thud.clip);
        Assert.True(thud.isPlaying);

        // Stone has no entry, so the clip labelled default, named thud, plays.
        GameObject.Find("Floor").tag = "Stone";
        Helpers.Playa.position = new Vector3(0, 6, 0);
        Engine.Run(1.5f);
        Assert.Equal("thud", thud.clip.name);
    }

    [Fact]
    public void J10_LookingTurnsAndAimingFocusesAndUses()
    {
        Engine.Reset();
        Helpers.Day0();
        var camera = GameObject.Find("Main Camera").transform;

        // The first press reads the note, whose text is checked; the next two presses move past
        // that message before looking starts.
        Helpers.Press(KeyCode.E);
        Engine.Run(1);
        Assert.Contains("Dear M., the barn is locked.", GameObject.Find("MessageText").GetComponent<UnityEngine.UI.Text>().text);
        Helpers.Press(KeyCode.E);
        Engine.Run(1);
        Helpers.Press(KeyCode.E);

        // Mouse delta turns at 30 units per degree: a vertical 9000 is far past the limit, so
        // pitch clamps at 90, then 9000 the other way clamps at -90 while 900 across yaws the body
        // by 30 degrees.
        Engine.mouseDelta = new Vector2(0, -9000);
        Engine.Step();
        Helpers.Turned(camera.localRotation, 90, 0, 0);
        Engine.mouseDelta = new Vector2(900, 9000);
        Engine.Step();
        Helpers.Turned(camera.localRotation, -90, 0, 0);
        Helpers.Turned(Helpers.Playa.rotation, 0, 30, 0);

        // 1800 across adds 60 degrees of yaw and 2700 back brings pitch from -90 to 0; clicking
        // then takes the map item and removes Old Map.
        Engine.mouseDelta = new Vector2(1800, -2700);
        Engine.Step();
        Helpers.Press(KeyCode.Mouse0);
        Assert.True(State.HasItem("map"));
        Assert.False(GameObject.Find("Old Map"));
    }

    [Fact]
    public void FocusAtNothingShowsTheLaserUntilReleased()
    {
        Engine.Reset();
        Helpers.Day0();
        var laser = GameObject.Find("Laser");
        // 5400 across is a half turn at the same rate, leaving nothing under the aim; a single
        // press shows no laser, but holding E through a step does.
        Engine.mouseDelta = new Vector2(5400, 0);
        Helpers.Press(KeyCode.E);
        Assert.False(laser.activeSelf);

        Engine.SetKey(KeyCode.E, true);
        Engine.Step();
        Assert.True(laser.activeSelf);
    }

    [Fact]
    public void J19_DoorOpensWithTheKeyAndE()
    {
        Engine.Reset();
        // doorKey is static, so it is cleared before the scene loads.
        DoorScript.doorKey = false;
        DoorScript door = null;
        Helpers.Day0(() =>
        {
            door = Scenes.Make("Door", null, new Vector3(1, 1, 0)).AddComponent<DoorScript>();
            door.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
            door.GetComponent<BoxCollider>().isTrigger = true;
            door.openSound = door.gameObject.AddComponent<AudioSource>();
            door.closeSound = door.openSound;
            door.close = true;
            // Made after the door, so the press that takes the key does not also open it.
            var key = Scenes.Make("Key", null, new Vector3(0, 1, 0.5f));
            key.AddComponent<BoxCollider>().isTrigger = true;
            key.AddComponent<DoorKey>();
        });
        Engine.Step();
        // Engine.guiBoxes collects the labels drawn this step, so the door's and the key's prompts
        // show together.
        Assert.Contains("Need a key!", Engine.guiBoxes);
        Assert.Contains("Press E to take key", Engine.guiBoxes);

        Helpers.Press(KeyCode.E);
        Assert.True(DoorScript.doorKey);
        Assert.False(GameObject.Find("Key"));
        Assert.Contains("Press E to open", Engine.guiBoxes);

        // The door swings to -90 yaw within half a second and the prompt turns to close; the next
        // press brings it back to 0.
        Helpers.Press(KeyCode.E);
        Engine.Run(0.5f);
        Helpers.Turned(door.transform.rotation, 0, -90, 0);
        Assert.Contains("Press E to close", Engine.guiBoxes);

        Helpers.Press(KeyCode.E);
        Engine.Run(0.5f);
        Helpers.Turned(door.transform.rotation, 0, 0, 0);

        // The other pickup gives the key a second after it is touched.
        DoorScript.doorKey = false;
        var pickup = Scenes.Make("Pickup", null, new Vector3(40, 1, 0));
        pickup.AddComponent<BoxCollider>().isTrigger = true;
        // This pickup shows its label on touch, but sets DoorScript.doorKey and destroys itself
        // only about a second later.
        pickup.AddComponent<doorKey>();
        Helpers.Playa.position = new Vector3(40, 1, 0);
        Engine.Run(0.1f);
        Assert.Contains("Key obtained!", Engine.guiBoxes);
        Assert.False(DoorScript.doorKey);
        Engine.Run(1);
        Assert.True(DoorScript.doorKey);
        Assert.False(pickup);
    }

    [Fact]
    public void J20_LiftRisesOnceEnteredAndCarriesPlaya()
    {
        Engine.Reset();
        Transform lift = null;
        Helpers.Day0(() =>
        {
            lift = Scenes.Make("Lift").transform;
            var trigger = lift.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0, 1, 0);
            trigger.size = new Vector3(4, 2, 4);
            lift.gameObject.AddComponent<LiftScript>().playa = GameObject.Find("playa");
            lift.gameObject.AddComponent<attach>().playa = GameObject.Find("playa");
            Scenes.Make("Platform", lift, new Vector3(0, -0.25f, 0)).AddComponent<BoxCollider>().size = new Vector3(4, 0.5f, 4);
        });
        // Within two seconds the player standing in the lift's trigger is parented to it, the lift
        // has risen to about 2, and the player rides one unit above it.
        Engine.Run(2);
        Assert.Same(lift, Helpers.Playa.parent);
        Assert.InRange(lift.position.y, 1.8f, 2.2f);
        Assert.Equal(lift.position.y + 1, Helpers.Playa.position.y, 2);
    }

    [Fact]
    public void TriggersMoveCamerasSkiesAndBodies()
    {
        Engine.Reset();
        var sky = new Material();
        GameObject cam = null, body = null;
        Helpers.Day0(() =>
        {
            var zone = Scenes.Make("Zone", null, new Vector3(0, 1, -5));
            zone.AddComponent<BoxCollider>().isTrigger = true;
            // Entering the zone swaps in this skybox and moves Cam to (0, 1, 5).
            zone.AddComponent<skyboxx>().Skybox2 = sky;
            cam = Scenes.Make("Cam");
            zone.AddComponent<camerapos>().camtotoggle = cam;
            var carrier = Scenes.Make("Carrier", null, new Vector3(0, 1, -10));
            carrier.AddComponent<BoxCollider>().isTrigger = true;
            carrier.AddComponent<trigger>().playa = GameObject.Find("playa");
            var respawn = Scenes.Make("Respawner", null, new Vector3(30, 1, 0));
            respawn.AddComponent<BoxCollider>();
            respawn.AddComponent<Respawner>();
            body = Scenes.Make("Body", null, new Vector3(20, 5, 0));
            body.AddComponent<Rigidbody>().useGravity = false;
            body.AddComponent<CameraMove>();
        });
        Helpers.Playa.position = new Vector3(0, 1, -5);
        Engine.Run(0.1f);
        Assert.Same(sky, RenderSettings.skybox);
        Assert.Equal(new Vector3(0, 1, 5), cam.transform.position);

        // playa rides the carrier while inside it and is let go after.
        Helpers.Playa.position = new Vector3(0, 1, -10);
        Engine.Run(0.1f);
        Assert.Equal("Carrier", Helpers.Playa.parent.name);
        Helpers.Playa.position = new Vector3(0, 1, -20);
        Engine.Run(0.1f);
        Assert.Null(Helpers.Playa.parent);

        Helpers.Playa.position = new Vector3(29.2f, 1, 0);
        Engine.Run(0.1f);
        Assert.Equal(Vector3.zero, GameObject.Find("Respawner").transform.position);

        // With W and A held, the gravity-free body with CameraMove goes up and toward negative x.
        Engine.SetKey(KeyCode.W, true);
        Engine.SetKey(KeyCode.A, true);
        Engine.Run(0.5f);
        Assert.True(body.transform.position.y > 5 && body.transform.position.x < 20);
    }

    [Fact]
    public void J22_CarDrivesSteersAndBrakes()
    {
        Engine.Reset();
        WheelCollider[] wheels = new WheelCollider[4];
        Helpers.Day0(() =>
        {
            var car = Scenes.Make("Car", null, new Vector3(50, 1, 0));
            for (int i = 0; i < 4; i++) wheels[i] = Scenes.Make("Wheel" + i, car.transform).AddComponent<WheelCollider>();
            // Each Set call assigns the named field and the calls chain.
            car.AddComponent<CarController>().Set("motorForce", 100f).Set("breakForce", 300f).Set("maxSteerAngle", 30f)
                .Set("frontLeftWheelCollider", wheels[0]).Set("frontRightWheelCollider", wheels[1])
                .Set("rearLeftWheelCollider", wheels[2]).Set("rearRightWheelCollider", wheels[3]);
        });
        Engine.SetKey(KeyCode.W, true);
        Engine.Run(0.1f);
        // Only the front wheels get motor torque: 40 after 0.1 s of W is 0.4 of motorForce 100,
        // and brakes stay at 0.
        Assert.Equal(40, wheels[0].motorTorque, 2);
        Assert.Equal(40, wheels[1].motorTorque, 2);
        Assert.Equal(0, wheels[2].motorTorque);
        Assert.Equal(0, wheels[3].brakeTorque);
        Engine.SetKey(KeyCode.W, false);
        Engine.SetKey(KeyCode.D, true);
        Engine.Run(0.1f);
        // Steering after 0.1 s of D reaches 27, which is 0.9 of maxSteerAngle 30, and releasing W
        // drops the torque to 0.
        Assert.Equal(27, wheels[0].steerAngle, 2);
        Assert.Equal(0, wheels[0].motorTorque);

        // Space sets every wheel's brakeTorque to breakForce 300.
        Engine.SetKey(KeyCode.Space, true);
        Engine.Run(0.1f);
        foreach (var w in wheels) Assert.Equal(300, w.brakeTorque);
    }
}
