/*
 * Checks the static State store. It covers layered environment settings pushed and popped by
 * reference, the item inventory, save files written under persistentDataPath and read back, and
 * the level log that scene unloads and loads fill. State is global, so each step relies on the
 * calls before it in the same test, and every test starts with Engine.Reset to clear what earlier
 * tests left behind.
 */
using System.IO;
using System.Linq;
using Pelnovan;
using UnityEngine;
using Xunit;

public class StateTests
{
    [Fact]
    public void J1_StateLayersMergeAndPopByReference()
    {
        Engine.Reset();
        // SceneLoad(Ingame) leaves one base layer, which is why popping one of the two pushed
        // layers below leaves Envs.Count at 2.
        State.SceneLoad(GameMode.Ingame);
        FlatGameEnv pause = null, locked = null;

        // The ref field receives the pushed layer so that exactly this layer can be popped later,
        // whatever sits above it.
        State.PushState(new GameEnv(paused: true, cursorVisible: true), ref pause);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible);
        // The new top layer merges the pause from below and adds its own CanMove false.
        State.PushState(new GameEnv(canMove: false), ref locked);
        Assert.True(State.Env.Paused);
        Assert.False(State.Env.CanMove);

        // The lower layer goes, but the top one keeps what it merged from it.
        State.PopState(ref pause);
        Assert.Null(pause);
        Assert.Equal(2, State.Envs.Count);
        Assert.Equal(0, Time.timeScale);

        // With only the Ingame base left, time runs at 1, the cursor is hidden and locked, and
        // moving is allowed again.
        State.PopState(ref locked);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(State.Env.CanMove);
    }

    [Fact]
    public void J2_InventoryCountsAndRemovesWholeSlots()
    {
        Engine.Reset();
        State.ResetGame(null);
        State.AddItem("key");
        State.AddItem("key");
        State.AddItem("map");

        // The asserts fit an at-least check: key is held twice, so 2 passes and 3 fails, and map,
        // held once, passes 0.
        Assert.True(State.HasItemTimes("key", 2));
        Assert.False(State.HasItemTimes("key", 3));
        Assert.True(State.HasItemTimes("map", 0));
        // Item names are matched case-sensitively.
        Assert.False(State.HasItem("Key"));

        // One RemoveItem drops the whole key slot even though two were held; the second call finds
        // nothing and returns false.
        Assert.True(State.RemoveItem("key"));
        Assert.False(State.HasItem("key"));
        Assert.False(State.RemoveItem("key"));
        Assert.True(State.HasItem("map"));
    }

    [Fact]
    public void J3_SavesAreWrittenAndReadBack()
    {
        Engine.Reset();
        Helpers.Load("day0", () => { });
        State.ResetGame(null);
        State.AddItem("map");
        // LevelBegin opens a level, SceneUnload logs it with the current inventory, and AppendSave
        // writes the save file.
        State.LevelBegin();
        State.SceneUnload();
        State.AppendSave();
        State.AddItem("map");
        // Adding map after the save leaves the logged state at 1, so later inventory changes do
        // not reach the log entry.
        Assert.Equal(1u, State.LevelLog.Single().NewState.Single().Count);

        Assert.True(File.Exists(Engine.persistentDataPath + "/SteamCloud_Lotus.sav"));
        var save = State.ReadGameSaves().Single();
        Assert.Equal("day0", save.Level);
        Assert.Equal("map", save.PlayerState.Single().Name);
        Assert.Equal("day0", save.LevelLog.Single().Level);

        // A loaded save restores its state, and the next save is skipped once.
        State.ResetGame(null);
        Assert.Empty(State.PlayerState);
        State.ResetGame(save);
        Assert.True(State.HasItem("map"));
        State.AppendSave();
        Assert.Single(State.ReadGameSaves());
        State.AppendSave();
        // The second append adds a new save to the file, giving 2.
        Assert.Equal(2, State.ReadGameSaves().Count);
    }

    [Fact]
    public void UnreadableSaveFileReadsAsNone()
    {
        Engine.Reset();
        Helpers.Load("day0", () => { });
        // Overwrites the save file with content that cannot be parsed as a save.
        File.WriteAllText(Engine.persistentDataPath + "/SteamCloud_Lotus.sav", "not xml");
        Assert.Empty(State.ReadGameSaves());

        // Appending leaves the unreadable file as it is.
        State.ResetGame(null);
        State.AppendSave();
        Assert.Equal("not xml", File.ReadAllText(Engine.persistentDataPath + "/SteamCloud_Lotus.sav"));
    }

    [Fact]
    public void SceneUnloadLogsPlayTimeOnlyForALevel()
    {
        Engine.Reset();
        State.ResetGame(null);
        // With no level begun, unloading logs nothing.
        State.SceneUnload();
        Assert.Empty(State.LevelLog);
        Assert.False(State.IsLevel);

        State.LevelBegin();
        Assert.True(State.IsLevel);
        // Loading a scene also closes an open level: one entry is logged and IsLevel goes back to
        // false.
        State.SceneLoad(GameMode.Ingame);
        Assert.Single(State.LevelLog);
        Assert.False(State.IsLevel);
    }
}
