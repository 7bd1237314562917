/*
 * Covers the main menu, the settings file, and the in-game settings and pause menus. Menu tests
 * load the MainMenu scene through Scenes.Register and Helpers.Load and click buttons by name.
 * Settings tests create Settings components directly and check what is read back from the config
 * file under Engine.persistentDataPath. Values applied to the camera, QualitySettings, Application
 * and AudioListener are checked right after the scene loads, after slider changes, after Back and
 * after Apply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelnovan;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The named object's first child holds the Canvas whose enabled flag is that menu's
    /// visibility.
    /// </summary>
    static Canvas CanvasOf(string name) { return GameObject.Find(name).transform.GetChild(0).GetComponent<Canvas>(); }

    static void MainMenu()
    {
        Scenes.Register();
        Helpers.Load("MainMenu", Scenes.MainMenu);
    }

    [Fact]
    public void J5_NewGameLoadsDay0WithAnEmptyInventory()
    {
        Engine.Reset();
        MainMenu();
        // The junk item added before New Game shows that the new game starts with an empty
        // inventory.
        Assert.False(GameObject.Find("Overlay").GetComponent<Image>().enabled);
        State.AddItem("junk");

        Helpers.Click("New Game");
        // The loading screen stays hidden for the first 1.9 s; once it shows, MainMenu is still
        // the active scene, and day0 becomes active only on the following step.
        Engine.Run(1.9f);
        Assert.False(CanvasOf("LoadingScreen").enabled);
        Helpers.Until(() => CanvasOf("LoadingScreen").enabled);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Engine.Step();
        Assert.Equal("day0", SceneManager.GetActiveScene().name);
        Assert.False(State.HasItem("junk"));

        // Exit on the main menu only raises Engine.quitRequested.
        Helpers.Click("Exit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void J5_LoadGameListsSavesNewestFirstAndLoadsOne()
    {
        Engine.Reset();
        MainMenu();
        // Two saves with different timestamps, so the list order can be checked: the later one
        // must come first.
        var older = new GameSave("day0", new Pelnovan.Slot[0], TimeSpan.Zero, new LevelPlayLog[0]) { timestamp = new DateTime(2026, 1, 1) };
        var newer = new GameSave("day0", new[] { new Pelnovan.Slot { Name = "lamp", Count = 1 } }, TimeSpan.FromMinutes(3), new LevelPlayLog[0]) { timestamp = new DateTime(2026, 2, 1) };
        State.WriteGameSaves(new List<GameSave> { older, newer });

        Helpers.Click("Load Game");
        Helpers.Click("Load Game");
        var saves = GameObject.Find("Saves").transform;
        Engine.Step();
        Assert.Equal(2, saves.childCount);
        // Each entry is labelled with its save's timestamp string and shows a sprite named after
        // the saved level.
        Assert.Equal(newer.timestamp.ToString(), saves.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("day0", saves.GetChild(0).Find("Image").GetComponent<Image>().sprite.name);

        // Loading restores the saved inventory and the three minutes of play time within 2.1 s.
        saves.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Engine.Run(2.1f);
        Assert.Equal("day0", SceneManager.GetActiveScene().name);
        Assert.True(State.HasItem("lamp"));
        Assert.Equal(3, State.PlayTime.TotalMinutes, 3);
        // The save that was loaded is not appended again when its level starts.
        Assert.Equal(2, State.ReadGameSaves().Count);

        Helpers.Load("MainMenu", Scenes.MainMenu);
        Helpers.Click("Discord");
        Assert.StartsWith("https://discord.gg/", Engine.openedURL);
    }

    [Fact]
    public void J6_SettingsFileDefaultsSavedAndUnreadable()
    {
        Engine.Reset();
        // A fresh temporary directory keeps a config file left by an earlier run or another test
        // from being read.
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
        var file = Engine.persistentDataPath + "/SteamCloud_Lotus.config";

        // Creating the component writes the file when none exists and reports DataLoaded.
        var settings = new GameObject("a").AddComponent<Settings>();
        Assert.True(File.Exists(file));
        Assert.True(settings.DataLoaded);
        settings.data.mouseSensitivity = 4;
        settings.Save();
        // A second Settings reads back the saved sensitivity of 4.
        Assert.Equal(4, new GameObject("b").AddComponent<Settings>().data.mouseSensitivity);

        // Unreadable XML falls back to the default sensitivity of 1, and a further load still
        // gives 1.
        File.WriteAllText(file, "<SettingsData><broken");
        Assert.Equal(1, new GameObject("c").AddComponent<Settings>().data.mouseSensitivity);
        Assert.Equal(1, new GameObject("d").AddComponent<Settings>().data.mouseSensitivity);
    }

    [Fact]
    public void J7_SettingsMenuAppliesShowsRestoresAndSaves()
    {
        Engine.Reset();
        PostProcessVolume post = null;
        Helpers.Day0(() => post = Scenes.Make("POST").AddComponent<PostProcessVolume>());
        var camera = Camera.main;
        var menu = GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>();
        // Values applied on load: field of view 66, the Very High preset, vsync 1, 90 frames per
        // second, master volume 0.7 and post-processing on.
        Assert.Equal(66, camera.fieldOfView);
        Assert.Equal("Very High", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(90, Application.targetFrameRate);
        Assert.Equal(0.7f, AudioListener.volume);
        Assert.True(post.enabled);

        menu.Show();
        Assert.True(menu.menuCanvas.enabled);
        // The slider reads 6 at a field of view of 66 and setting it to 10 gives 70, so the field
        // of view is 60 plus the slider value.
        Assert.Equal(6, GameObject.Find("FovSlider").GetComponent<Slider>().value);
        Assert.Equal("Very High", GameObject.Find("GraphicsPresetName").GetComponent<Text>().text);
        // Slider changes apply live to the camera and AudioListener; Back without Apply restores
        // 66 and 0.7.
        GameObject.Find("FovSlider").GetComponent<Slider>().value = 10;
        GameObject.Find("MasterVolumeSlider").GetComponent<Slider>().value = 0.3f;
        Assert.Equal(70, camera.fieldOfView);
        Assert.Equal(0.3f, AudioListener.volume);
        Helpers.Click("Back");
        Assert.False(menu.menuCanvas.enabled);
        Assert.Equal(66, camera.fieldOfView);
        Assert.Equal(0.7f, AudioListener.volume);

        menu.Show();
        // On Apply, preset value 2 gives quality level 1 and turns the post-process volume off,
        // and graphicsPreset 2 is written to the file, as a new Settings reads back.
        GameObject.Find("GraphicsPresetSlider").GetComponent<Slider>().value = 2;
        GameObject.Find("VSyncToggle").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TFPSSilder").GetComponent<Slider>().value = 60;
        // The frame-rate label follows its slider at once, before Apply.
        Assert.Equal("60", GameObject.Find("TFPSText").GetComponent<Text>().text);
        Helpers.Click("Apply");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.False(post.enabled);
        Assert.Equal(2, new GameObject("x").AddComponent<Settings>().data.graphicsPreset);
    }

    [Fact]
    public void J8_PauseMenuTogglesAndBacksOutOfSettings()
    {
        Engine.Reset();
        Helpers.Day0();
        var esc = CanvasOf("EscMenu");
        var settings = GameObject.Find("SettingsMenu").GetComponent<SettingsMenu>();

        // Escape opens the pause menu, sets timeScale to 0 and shows the cursor; a second Escape
        // closes it and sets timeScale back to 1.
        Helpers.Press(KeyCode.Escape);
        Assert.True(esc.enabled);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible);
        Helpers.Press(KeyCode.Escape);
        Assert.False(esc.enabled);
        Assert.Equal(1, Time.timeScale);

        Helpers.Press(KeyCode.Escape);
        Helpers.Click("Settings");
        Assert.True(settings.menuCanvas.enabled);
        Assert.False(esc.enabled);
        // From settings, Escape returns to the pause menu rather than to the game, with Exit
        // selected.
        Helpers.Press(KeyCode.Escape);
        Assert.False(settings.menuCanvas.enabled);
        Assert.True(esc.enabled);
        Assert.Equal("Exit", EventSystem.current.currentSelectedGameObject.name);

        GameObject.Find("playa").transform.position = new Vector3(5, 1, 5);
        // Restart puts the player back at (0, 1, 0) after one step, with time running again.
        Helpers.Click("Restart");
        Engine.Step();
        Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("playa").transform.position);
        Assert.Equal(1, Time.timeScale);

        Helpers.Press(KeyCode.Escape);
        // Exit only sets quitRequested, so the menu stays usable and To Main Menu still loads
        // MainMenu on the next step.
        Helpers.Click("Exit");
        Assert.True(Engine.quitRequested);
        Helpers.Click("To Main Menu");
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeDoesNothingWhereTheModeForbidsThePauseMenu()
    {
        Engine.Reset();
        Helpers.Day0();
        FlatGameEnv cinematic = null;
        // With a Cinematic layer on top, Escape neither opens the menu nor stops time.
        State.PushState(new GameEnv(gameMode: GameMode.Cinematic), ref cinematic);
        Helpers.Press(KeyCode.Escape);
        Assert.False(CanvasOf("EscMenu").enabled);
        Assert.Equal(1, Time.timeScale);
    }
}
