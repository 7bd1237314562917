/*
 * On Awake, this per-scene bootstrap component passes the scene's starting mode to the shared
 * State, rebuilds State's mode-to-options map from six inspector fields, marks level scenes and
 * optionally starts Steam. Every frame it attaches the scene name and the player position to crash
 * reports.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.CrashReportHandler;

namespace Pelnovan.Behaviors {
  class PelnovanGlobals : MonoBehaviour {
    [Header("Scene Configuration")]
    [SerializeField] private GameMode InitialState;
    [Tooltip("Time spent in levels counts towards total play time")]
    [SerializeField] private bool IsLevel = false;


    [Header("Game Configuration")]
    [SerializeField] private GameModeOptions MainMenu;
    [SerializeField] private GameModeOptions Ingame;
    [SerializeField] private GameModeOptions Cinematic;
    [SerializeField] private GameModeOptions PauseMenu;
    [SerializeField] private GameModeOptions MapOverlay;
    [SerializeField] private GameModeOptions Loading;

    [Header("360 Screenshot configuration")]
    public int imageWidth = 8192;
    public bool saveAsPNG = true;
    [SerializeField] private uint SteamAppId = 0;

    void Awake() {
        State.SceneLoad(InitialState);
        // ModeMap is reached through the State type, so it outlives the scene; clearing it before
        // the six Adds lets each scene's instance register its own options without meeting keys
        // left by an earlier scene.
        State.ModeMap.Clear();
        State.ModeMap.Add(GameMode.MainMenu, MainMenu);
        State.ModeMap.Add(GameMode.Ingame, Ingame);
        State.ModeMap.Add(GameMode.Cinematic, Cinematic);
        State.ModeMap.Add(GameMode.PauseMenu, PauseMenu);
        State.ModeMap.Add(GameMode.MapOverlay, MapOverlay);
        State.ModeMap.Add(GameMode.Loading, Loading);
        if (IsLevel) {
            State.LevelBegin();
        }

        // An app id of 0, the field's default, skips Steam setup entirely, and a failed start is
        // only logged.
        if (SteamAppId != 0) {
          if(!SteamManager.Initialize(SteamAppId)) {
            Debug.Log("Steam Failed to initialize");
          } else {
            Debug.Log("Steam Initialized");
          }
        }
    }

    void Update() {
      CrashReportHandler.SetUserMetadata("level", SceneManager.GetActiveScene().name);
      // The player is looked up by object name every frame, and when none exists the metadata
      // records "is_null" instead of a position.
      var player = GameObject.Find("playa");
      if(player != null) {
        CrashReportHandler.SetUserMetadata("player_position", player.transform.position.ToString());
      } else {
        CrashReportHandler.SetUserMetadata("player_position", "is_null");
      }
    }
  }
}
