/*
 * Exercises world behaviours in the day0 scene: teleporters, a level loader, proximity and on-load
 * dispensers, sound components and the scene globals. Each test starts from Engine.Reset, builds
 * its objects inside a Helpers.Day0 setup callback, then advances simulated time with Engine.Run
 * or Engine.Step before asserting on player position, State items, overlay alpha, camera field of
 * view, game mode or audio. The static lookups find objects by name on every access, so they
 * always resolve against the currently loaded scene.
 */
using Assets.Scripts.Pelnovan.Behaviors;
using Pelnovan;
using Steamworks;
using UnityEngine;
using UnityEngine.CrashReportHandler;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Looked up by the name "playa" on each read, so behaviours wired inside a Day0 callback get
    /// that scene's controller.
    /// </summary>
    static CharacterController Controller { get { return GameObject.Find("playa").GetComponent<CharacterController>(); } }
    /// <summary>
    /// The tests read this image's alpha as the progress of a fade in or out.
    /// </summary>
    static Image Overlay { get { return GameObject.Find("ScreenOverlay").GetComponent<Image>(); } }

    /// <summary>
    /// Always passes 0 as the second argument, so each dispenser here is set up the same way apart
    /// from its item.
    /// </summary>
    static ObjectDispenser Dispenser(GameObject go, string item) { return InteractionTests.Dispenser(go, 0, item); }

    /// <summary>
    /// day0 with a teleporter in reach of playa, sending it to (50, 1, 50).
    /// </summary>
    static Telepotrter Teleporter(System.Action<Telepotrter> setup)
    {
        // Resetting here lets each test that uses this helper start from a fresh engine without
        // its own Reset call.
        Engine.Reset();
        Telepotrter teleporter = null;
        Helpers.Day0(() =>
        {
            teleporter = Scenes.Make("Teleporter", null, new Vector3(0, 1, 2)).AddComponent<Telepotrter>();
            teleporter.player = Controller;
            teleporter.destination = Scenes.Make("Destination", null, new Vector3(50, 1, 50));
            // Called after the defaults are set, so a test's settings override them before any
            // time is advanced.
            setup(teleporter);
        });
        return teleporter;
    }

    [Fact]
    public void J14_OnLoadAndProximityInteractables()
    {
        Engine.Reset();
        Helpers.Day0(() =>
        {
            var onLoad = Scenes.Make("OnLoad");
            onLoad.AddComponent<OnLoadInteractable>();
            // The on-load dispenser should fire exactly once, which the assertions after the first
            // half second check.
            Dispenser(onLoad, "welcome");
            var near = Scenes.Make("Near", null, new Vector3(10, 1, 0));
            near.AddComponent<ProximityInteractable>().MultipleShot = true;
            Dispenser(near, "again");
            var once = Scenes.Make("Once", null, new Vector3(-10, 1, 0));
            once.AddComponent<ProximityInteractable>();
            Dispenser(once, "once");
        });
        Engine.Run(0.5f);
        Assert.True(State.HasItemTimes("welcome", 1) && !State.HasItemTimes("welcome", 2));
        Assert.False(State.HasItem("again") || State.HasItem("once"));

        // At x=8 the player is 2 units from Near, at 0 it is 10 from both, and at -8 it is 2 from
        // Once, so each trigger is entered twice; only the MultipleShot one gives its item twice.
        foreach (var x in new[] { 8, 0, 8, -8, 0, -8 })
        {
            Helpers.Playa.position = new Vector3(x, 1, 0);
            Engine.Run(0.1f);
        }
        Assert.True(State.HasItemTimes("again", 2));
        Assert.False(State.HasItemTimes("once", 2));
    }

    [Fact]
    public void J18_TeleporterWithItemLockAndRotation()
    {
        Teleporter(t =>
        {
            t.destination.transform.rotation = Quaternion.Euler(0, 90, 0);
            t.setRotation = true;
            t.requiresItem = "pass";
        });
        // Without "pass" the player is in reach but must still be at x=0 after 0.2 s.
        Engine.Run(0.2f);
        Assert.Equal(0, Helpers.Playa.position.x);

        State.AddItem("pass");
        Engine.Step();
        // One step after the item appears is enough; the 90 degree yaw is copied because
        // setRotation is on, and the item is used up.
        Assert.Equal(new Vector3(50, 1, 50), Helpers.Playa.position);
        Helpers.Turned(Helpers.Playa.rotation, 0, 90, 0);
        Assert.False(State.HasItem("pass"));
    }

    [Fact]
    public void J18_TeleporterFadesLocksMovementAndRunsTheFovCurve()
    {
        var teleporter = Teleporter(t =>
        {
            t.requiresTrigger = true;
            t.Fade = true;
            t.FadeInDuration = 0.5f;
            t.FadeOutDuration = 0.5f;
            t.doFluctuateFOV = true;
        });
        // Stored so the curve can be checked against the starting field of view.
        var fov = Camera.main.fieldOfView;
        Engine.Run(0.5f);
        Assert.Equal(0, Helpers.Playa.position.x);

        // At 0.25 s into the 0.5 s fade-in, alpha is about half, movement is locked and the FOV is
        // near 0.3 times the start, yet the player has not moved.
        teleporter.TryTrigger();
        Engine.Run(0.25f);
        Assert.InRange(Overlay.color.a, 0.4f, 0.6f);
        Assert.False(PlayerMovement2.canMove);
        Assert.Equal(0.3f * fov, Camera.main.fieldOfView, 0);
        Assert.Equal(0, Helpers.Playa.position.x);
        // By 0.55 s the fade-in has ended: the player is at x=50, movement is back and the FOV is
        // restored.
        Engine.Run(0.3f);
        Assert.Equal(50, Helpers.Playa.position.x);
        Assert.True(PlayerMovement2.canMove);
        Assert.Equal(fov, Camera.main.fieldOfView);
        // The further 0.6 s covers the 0.5 s fade-out, so alpha is back to about zero.
        Engine.Run(0.6f);
        Assert.Equal(0, Overlay.color.a, 3);

        // In reach without a trigger, one fade teleports once.
        teleporter.requiresTrigger = false;
        Helpers.Playa.position = new Vector3(0, 1, 0);
        Engine.Run(0.6f);
        Helpers.Playa.position = new Vector3(40, 1, 50);
        Engine.Step();
        Assert.Equal(40, Helpers.Playa.position.x);
    }

    [Fact]
    public void J18_SecondTeleporterAndCollisionTeleport()
    {
        Engine.Reset();
        Helpers.Day0(() =>
        {
            var teleporter = Scenes.Make("Teleporter", null, new Vector3(30, 1, 0)).AddComponent<Telepotrterr>();
            teleporter.player = Controller;
            teleporter.destination = Scenes.Make("Far", null, new Vector3(-50, 1, 0));
            teleporter.requiresItem = "ticket";
            teleporter.removeAfterUnlock = false;
            teleporter.Fade = true;
            teleporter.FadeInDuration = 0.5f;
            var pad = Scenes.Make("Pad", null, new Vector3(0, 1, -20));
            pad.AddComponent<BoxCollider>();
            var tel = pad.AddComponent<collisiontel>();
            tel.player = Controller;
            tel.destination = Scenes.Make("Back", null, new Vector3(30, 1, 1));
        });
        // Half a unit from the pad's centre, so the player starts inside its box and is sent to
        // Back within 0.2 s, with no fade.
        Helpers.Playa.position = new Vector3(0, 1, -19.5f);
        Engine.Run(0.2f);
        Assert.Equal(new Vector3(30, 1, 1), Helpers.Playa.position);
        // Back is 1 unit from the item-locked teleporter, yet without "ticket" the player stays at
        // x=30.
        Engine.Run(0.6f);
        Assert.Equal(30, Helpers.Playa.position.x);

        State.AddItem("ticket");
        // After 0.3 s of the 0.5 s fade the overlay is visible but the move waits; after 0.6 s the
        // player is at -50 and, since removeAfterUnlock is false, keeps the ticket.
        Engine.Run(0.3f);
        Assert.True(Overlay.color.a > 0);
        Assert.Equal(30, Helpers.Playa.position.x);
        Engine.Run(0.3f);
        Assert.Equal(-50, Helpers.Playa.position.x);
        Assert.True(State.HasItem("ticket"));
        Helpers.Playa.position = new Vector3(-40, 1, 0);
        Engine.Step();
        Assert.Equal(-40, Helpers.Playa.position.x);
    }

    [Fact]
    public void J18_LevelLoaderFadesShowsLoadingAndLoads()
    {
        Engine.Reset();
        Helpers.Day0(() =>
        {
            var loader = Scenes.Make("Exit Door", null, new Vector3(0, 1, 3)).AddComponent<LevelLoader>();
            loader.player = Controller;
            loader.sceneName = "MainMenu";
            loader.requiresItem = "key";
            loader.Fade = true;
            loader.FadeInDuration = 0.5f;
        });
        // Without "key" the loader leaves the game in Ingame mode.
        Engine.Run(0.2f);
        Assert.Equal(GameMode.Ingame, State.Env.GameMode);

        State.AddItem("key");
        // Mid-fade the mode is already Loading, movement is off and the key has been taken.
        Engine.Run(0.25f);
        Assert.Equal(GameMode.Loading, State.Env.GameMode);
        Assert.False(State.Env.CanMove);
        Assert.InRange(Overlay.color.a, 0.3f, 0.7f);
        Assert.False(State.HasItem("key"));
        // The active scene stays day0 until the loading canvas is shown; one more step then makes
        // MainMenu active.
        Helpers.Until(() => GameObject.Find("LoadingScreen").transform.GetChild(0).GetComponent<Canvas>().enabled);
        Assert.Equal("day0", SceneManager.GetActiveScene().name);
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J21_SoundAround()
    {
        Engine.Reset();
        AudioSource voice = null, music = null;
        Music scaler = null;
        PelnovanAudioSourceIntensity intensity = null;
        CarCollision car = null;
        Helpers.Day0(() =>
        {
            var npc = Scenes.Make("Npc", null, new Vector3(10, 1, 0)).AddComponent<talktome>();
            npc.player = GameObject.Find("playa");
            voice = npc.audioSource = npc.gameObject.AddComponent<AudioSource>();
            voice.clip = InteractionTests.Tone(10);
            var speaker = Scenes.Make("Speaker", null, new Vector3(0, 5, 20));
            music = speaker.AddComponent<AudioSource>();
            music.clip = InteractionTests.Tone(1);
            music.loop = true;
            scaler = speaker.AddComponent<Music>();
            scaler.audio = music;
            intensity = speaker.AddComponent<PelnovanAudioSourceIntensity>();
            car = Scenes.Make("Car", null, new Vector3(20, 3, 20)).AddComponent<CarCollision>();
            car.collisionAudioClip = InteractionTests.Tone(3);
            car.gameObject.AddComponent<BoxCollider>();
            car.gameObject.AddComponent<Rigidbody>();
        });
        Engine.Step();
        Assert.False(voice.isPlaying);
        // The voice plays while the player is 2 units from the npc and stops again at 10 units.
        Helpers.Playa.position = new Vector3(8, 1, 0);
        Engine.Step();
        Assert.True(voice.isPlaying);
        Helpers.Playa.position = new Vector3(0, 1, 0);
        Engine.Step();
        Assert.False(voice.isPlaying);

        music.Play();
        Engine.Run(2);
        // After 2 s of looping music the scale is about 2.5, that is 1 + 0.5 × 3, checked to one
        // decimal.
        Assert.Equal(1 + 0.5f * 3, scaler.transform.localScale.x, 1);
        Assert.Equal(0.5f, intensity.Intensity, 3);
        Assert.True(intensity.Max > 0.4f);
        // The car, given a Rigidbody at height 3, must have recorded exactly one collision and be
        // playing its clip.
        Assert.Equal(1, car.collisionCounter);
        Assert.True(car.GetComponent<AudioSource>().isPlaying);

        // Pausing the listener pauses all audio, so the music's playback time must not advance
        // over 0.5 s.
        AudioListener.pause = true;
        var time = music.time;
        Engine.Run(0.5f);
        Assert.Equal(time, music.time);
    }

    [Fact]
    public void J4_SceneGlobalsAndTheSaveOnLevelLoad()
    {
        Engine.Reset();
        Helpers.Day0();
        // Loading day0 should register six game modes and mark the scene as a level.
        Assert.Equal(6, State.ModeMap.Count);
        Assert.True(State.IsLevel);
        Assert.Equal("day0", CrashReportHandler.GetUserMetadata("level"));
        Helpers.Playa.position = new Vector3(2, 1, 0);
        Engine.Step();
        // The position metadata follows the player and is formatted with two decimals.
        Assert.StartsWith("(2.00, ", CrashReportHandler.GetUserMetadata("player_position"));
        Assert.Single(State.ReadGameSaves());
        bool achieved;
        // Achievements are unavailable until the main menu sets SteamAppId in its globals.
        Assert.False(SteamUserStats.GetAchievement("x", out achieved));

        Engine.Reset();
        // Setting the id inside the load callback makes achievements readable, while leaving the
        // level clears the position metadata.
        Helpers.Load("MainMenu", () => Scenes.Globals(GameMode.MainMenu, false).Set("SteamAppId", 480u));
        Assert.True(SteamUserStats.GetAchievement("x", out achieved));
        Assert.False(State.IsLevel);
        Assert.Equal("is_null", CrashReportHandler.GetUserMetadata("player_position"));
    }
}
