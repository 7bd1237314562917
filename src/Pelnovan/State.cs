/*
 * Keeps game-wide state for a Unity game: a stack of environment layers that control pausing, the
 * cursor, movement and the game mode, plus the player's inventory of named counted slots,
 * per-level play logs, total play time and an XML save file that grows by one entry per save. A
 * caller pushes a partial GameEnv, which is merged onto the top FlatGameEnv, and each push or pop
 * reapplies the cursor and time scale from the new top. Envs is null until SceneLoad creates it,
 * so SceneLoad must run before PushState or Env. LevelBegin starts a timer that SceneUnload turns
 * into a log entry and adds to PlayTime, and ResetGame clears this data or replaces it from a
 * loaded save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Pelnovan
{
    /// <summary>
    /// A partial override layer: each null field means the value is taken from the layer below when
    /// merged.
    /// </summary>
    public class GameEnv
    {
        public bool? Paused;
        public bool? CanMove;
        public bool? CanRotate;
        public bool? CanLook;
        public InteractionDelegate OnInteraction;
        public bool? CursorVisible;
        public GameMode? GameMode;

        public GameEnv(
                bool? paused = null,
                bool? canMove = null,
                bool? canRotate = null,
                bool? canLook = null,
                InteractionDelegate onInteraction = null,
                bool? cursorVisible = null,
                GameMode? gameMode = null
            )
        {
            Paused = paused;
            CanMove = canMove;
            CanRotate = canRotate;
            CanLook = canLook;
            OnInteraction = onInteraction;
            CursorVisible = cursorVisible;
            GameMode = gameMode;
        }
    }
    /// <summary>
    /// A fully resolved layer with a value for every setting; the last one in State.Envs is the one
    /// in effect.
    /// </summary>
    public class FlatGameEnv
    {
        public bool Paused;
        public bool CanMove;
        public bool CanRotate;
        public bool CanLook;
        public InteractionDelegate OnInteraction;
        public bool CursorVisible;
        public GameMode GameMode;

        public FlatGameEnv(
                bool paused,
                bool canMove,
                bool canRotate,
                bool canLook,
                InteractionDelegate onInteraction,
                bool cursorVisible,
                GameMode gameMode
            )
        {
            this.Paused = paused;
            this.CanMove = canMove;
            this.CanRotate = canRotate;
            this.CanLook = canLook;
            this.OnInteraction = onInteraction;
            this.CursorVisible = cursorVisible;
            this.GameMode = gameMode;
        }

        /// <summary>
        /// Each setting of Env that is non-null wins and the rest are copied from this layer; e.g.
        /// this layer with Paused false and CursorVisible false, merged with new GameEnv(paused:
        /// true), gives a new layer with Paused true and CursorVisible false. A null OnInteraction
        /// in Env keeps the existing delegate. This layer itself is not changed.
        /// </summary>
        public FlatGameEnv MergeWith(GameEnv Env)
        {
            return new FlatGameEnv(
                Env.Paused ?? Paused,
                Env.CanMove ?? CanMove,
                Env.CanRotate ?? CanRotate,
                Env.CanLook ?? CanLook,
                Env.OnInteraction ?? OnInteraction,
                Env.CursorVisible ?? CursorVisible,
                Env.GameMode ?? GameMode);
        }
    }

    [Serializable]
    public class Slot
    {
        public string Name = string.Empty;
        public uint Count;
    }

    public static class Helpers
    {
        /// <summary>
        /// Needs an object named LoadingScreen whose first child has a Canvas; GameObject.Find
        /// returns null if there is none, and the chained calls then throw before the load starts.
        /// </summary>
        public static AsyncOperation LoadScene(string Name)
        {
           GameObject.Find("LoadingScreen").transform.GetChild(0).GetComponent<Canvas>().enabled = true;
            return SceneManager.LoadSceneAsync(Name);
        }

        public static Canvas GetOverlayCanvas()
        {
            return GameObject.Find("FullscreenOverlay").transform.GetChild(0).GetComponent<Canvas>();
        }
        public static Image GetOverlayImage()
        {
            return GameObject.Find("ScreenOverlay").GetComponent<Image>();
        }

        /// <summary>
        /// FindObjectsOfTypeAll also returns inactive objects and assets; objects whose hideFlags
        /// equal exactly NotEditable or HideAndDontSave are dropped.
        /// </summary>
        public static IEnumerable<GameObject> AllSceneObjects()
        {
            return (Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
                .Where(go => go.hideFlags != HideFlags.NotEditable && go.hideFlags != HideFlags.HideAndDontSave);
        }
        /// <summary>
        /// The ModeMap indexer throws KeyNotFoundException for a mode that has no entry.
        /// </summary>
        public static bool CanShowPauseMenu(this GameMode state)
        {
            return State.ModeMap[state].CanShowPauseMenu;
        }
        /// <summary>
        /// The map needs the mode to allow it and both the player's movement flag and the top layer
        /// to allow movement.
        /// </summary>
        public static bool CanShowMap(this GameMode state)
        {
            bool canMove = PlayerMovement2.canMove && State.Env.CanMove;
            return State.ModeMap[state].CanShowMap && canMove;
        }
    }

    public static class State
    {
        /// <summary>
        /// Appended to Application.persistentDataPath, which is why it begins with a slash.
        /// </summary>
        private const string FILENAME = "/SteamCloud_Lotus.sav";

        public static List<Slot> PlayerState = new List<Slot>();
        public static LinkedList<FlatGameEnv> Envs;
        public static List<LevelPlayLog> LevelLog = new List<LevelPlayLog>();
        public static TimeSpan PlayTime;
        public static Dictionary<GameMode, GameModeOptions> ModeMap = new Dictionary<GameMode, GameModeOptions>();
        public static bool FromLoadedSavegame;

        /// <summary>
        /// Null when no level timer is running.
        /// </summary>
        private static DateTime? LevelStart;

        /// <summary>
        /// The first call after ResetGame loads a save only clears FromLoadedSavegame and writes
        /// nothing.
        /// </summary>
        public static void AppendSave()
        {
            if (FromLoadedSavegame)
            {
                FromLoadedSavegame = false;
                return;
            }
            try
            {
                // The whole list is rewritten with one more entry. An unreadable file reads as
                // empty; it is left as it is, so its earlier saves are not lost.
                var saves = ReadGameSaves();
                if (saves.Count == 0 && File.Exists(Application.persistentDataPath + FILENAME))
                {
                    throw new IOException("Save file could not be read");
                }
                // ToArray copies the lists, but the Slot and LevelPlayLog objects in them are the
                // same instances as in the live state.
                saves.Add(new GameSave(SceneManager.GetActiveScene().name, PlayerState.ToArray(), PlayTime, LevelLog.ToArray()));
                WriteGameSaves(saves);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to Write saves " + e.ToString() + e.StackTrace);
            }
        }

        /// <summary>
        /// Serializing into memory first means a serializer exception is thrown before
        /// FileMode.Create truncates the file. That exception is not caught here and goes to the
        /// caller; AppendSave catches it.
        /// </summary>
        public static void WriteGameSaves(List<GameSave> saves)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<GameSave>));
            MemoryStream mem = new MemoryStream();
            serializer.Serialize(mem, saves);

            try
            {
                using (FileStream ts = new FileStream(Application.persistentDataPath + FILENAME, FileMode.Create))
                {
                    var memcontent = mem.ToArray();
                    ts.Write(memcontent, 0, memcontent.Length);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Failed to Write saves " + e.ToString() + e.StackTrace);
            }
        }

        /// <summary>
        /// A missing file, an unreadable file and bad XML all give an empty list, so a caller can
        /// only tell them apart by checking whether the file exists, as AppendSave does.
        /// </summary>
        public static List<GameSave> ReadGameSaves()
        {
            try
            {
                using (FileStream stream = File.OpenRead(Application.persistentDataPath + FILENAME))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<GameSave>));
                    return serializer.Deserialize(stream) as List<GameSave>;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Failed to read Saves " + e.ToString() + e.StackTrace);
                // assume no savefile
                return new List<GameSave>();
            }
        }

        /// <summary>
        /// Old receives the new layer so the caller can later pass it to PopState. For example,
        /// pushing new GameEnv(cursorVisible: true) over the default layer adds a layer with
        /// CursorVisible true and all else unchanged, and ApplyState then shows and confines the
        /// cursor.
        /// </summary>
        public static void PushState(GameEnv NewEnv, ref FlatGameEnv Old)
        {
            var Node = Envs.AddLast(Env.MergeWith(NewEnv));
            ApplyState();
            Old = Node.Value;
        }
        /// <summary>
        /// LinkedList.Remove finds the layer by reference here, so layers may be popped in any
        /// order. The layers above it keep the values they merged at push time and are not
        /// recomputed. The caller's reference is set to null.
        /// </summary>
        public static void PopState(ref FlatGameEnv state)
        {
            Envs.Remove(state);
            state = null;
            ApplyState();
        }

        /// <summary>
        /// Only CursorVisible and Paused are applied here; the other settings are read from Env
        /// where they are used. A paused layer stops game time through timeScale 0 and pauses
        /// audio.
        /// </summary>
        private static void ApplyState()
        {
            if (Env.CursorVisible)
            {
                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = true;
            }
            else
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            if (Env.Paused)
            {
                AudioListener.pause = true;
                Time.timeScale = 0;
            }
            else
            {
                AudioListener.pause = false;
                Time.timeScale = 1;
            }
        }

        /// <summary>
        /// Any level timer still running is closed first, so its time is logged. The layer stack is
        /// then replaced by a single default layer, which drops every layer pushed in the previous
        /// scene.
        /// </summary>
        public static void SceneLoad(GameMode initial)
        {
            SceneUnload();
            var Default = new FlatGameEnv(
                false, // Paused
                true, // CanMove
                true, // CanRotate
                true, // CanLook
                null, // OnInteraction
                false, // CursorVisible
                initial // GameMode
            );
            Envs = new LinkedList<FlatGameEnv>();
            Envs.AddFirst(Default);
            ApplyState();
        }
        public static void SceneUnload()
        {
            if (LevelStart != null)
            {
                // The subtraction yields a nullable TimeSpan, so ?? binds after it; e.g. a level
                // begun at 10:00 and unloaded at 10:25 logs 25 minutes and adds them to PlayTime.
                TimeSpan reftime = DateTime.Now - LevelStart ?? TimeSpan.Zero;
                // The slots are copied, so later changes to the inventory leave this entry as it was.
                LevelLog.Add(new LevelPlayLog(SceneManager.GetActiveScene().name, reftime, PlayerState.Select(s => new Slot { Name = s.Name, Count = s.Count }).ToArray()));
                PlayTime += reftime;
                LevelStart = null;
            }
        }

        public static void LevelBegin()
        {
            LevelStart = DateTime.Now;
        }

        /// <summary>
        /// True from LevelBegin until the next SceneUnload.
        /// </summary>
        public static bool IsLevel { get { return LevelStart != null; } }
        /// <summary>
        /// Throws if SceneLoad has not yet created Envs.
        /// </summary>
        public static FlatGameEnv Env { get { return Envs.Last.Value; } }

        /// <summary>
        /// Null starts a new game; otherwise the save's arrays are copied into new lists. PlayTime
        /// is stored in minutes as a double, and TimeSpan.FromMinutes throws for a value that is
        /// too large or NaN, so that case falls back to zero.
        /// </summary>
        public static void ResetGame(GameSave save)
        {
            if (save == null)
            {
                PlayerState = new List<Slot>();
                PlayTime = TimeSpan.Zero;
                LevelLog = new List<LevelPlayLog>();
                FromLoadedSavegame = false;
            }
            else
            {
                PlayerState = new List<Slot>(save.PlayerState);
                try
                {
                    PlayTime = TimeSpan.FromMinutes(save.PlayTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    PlayTime = TimeSpan.Zero;
                }
                LevelLog = new List<LevelPlayLog>(save.LevelLog);
                // Makes the next AppendSave skip writing.
                FromLoadedSavegame = true;
            }
        }

        /// <summary>
        /// An existing slot gains one and a new name gets a slot with Count 1; e.g. adding "key"
        /// twice gives one slot with Count 2.
        /// </summary>
        public static void AddItem(string name)
        {
            var found = State.PlayerState.Find(x => x.Name == name);
            if (found == null)
                State.PlayerState.Add(new Slot { Name = name, Count = 1 }); 
            else
                found.Count += 1;
        }

        public static bool HasItem(string name)
        {
            return HasItemTimes(name, 1);
        }

        /// <summary>
        /// True only if a slot with that name has Count at least MinTimes; e.g. Count 2 with
        /// MinTimes 3 is false. With MinTimes 0 the slot must still exist.
        /// </summary>
        public static bool HasItemTimes(string name, uint MinTimes)
        {
            var found = State.PlayerState.Find(x => (x.Name == name) && (x.Count >= MinTimes));
            return found != null;
        }

        /// <summary>
        /// Removes the whole slot whatever its count, not one unit, and reports whether a slot was
        /// found.
        /// </summary>
        public static bool RemoveItem(string name)
        {
            var found = State.PlayerState.Find(x => x.Name == name);
            if (found != null)
                State.PlayerState.Remove(found);
            return found != null;
        }

        /// <summary>
        /// Names run from this object up to the root, e.g. "Handle &gt; Door &gt; Level".
        /// </summary>
        public static string BreadcrumbName(this GameObject go)
        {
            if (go.transform.parent != null)
            {
                return go.name + " > " + go.transform.parent.gameObject.BreadcrumbName();
            }
            else
            {
                return go.name;
            }
        }
    }

    /// <summary>
    /// Per-mode switches read through ModeMap by the extension methods in Helpers.
    /// </summary>
    [Serializable]
    public class GameModeOptions
    {
        public bool CanShowPauseMenu;
        public bool CanShowMap;
    }

    
    /// <summary>
    /// PlayTime is in minutes, and timestamp is set when the object is created. The parameterless
    /// constructor lets XmlSerializer rebuild it.
    /// </summary>
    public class LevelPlayLog
    {
        public string Level = string.Empty;
        public double PlayTime;
        public Slot[] NewState = new Slot[0];
        public DateTime timestamp = DateTime.Now;

        public LevelPlayLog() { }

        public LevelPlayLog(string level, TimeSpan playTime, Slot[] newState)
        {
            Level = level;
            PlayTime = playTime.TotalMinutes;
            NewState = newState;
        }
    }

    /// <summary>
    /// One entry in the save file. PlayTime is in minutes, and Version is left at its default 0 by
    /// both constructors.
    /// </summary>
    public class GameSave
    {
        public int Version;
        public string Level = string.Empty;
        public Slot[] PlayerState = new Slot[0];
        public double PlayTime;
        public LevelPlayLog[] LevelLog = new LevelPlayLog[0];
        public DateTime timestamp = DateTime.Now;

        public GameSave() { }

        public GameSave(string level, Slot[] playerState, TimeSpan playTime, LevelPlayLog[] levelLog)
        {
            Level = level;
            PlayerState = playerState;
            PlayTime = playTime.TotalMinutes;
            LevelLog = levelLog;
        }
    }
}
