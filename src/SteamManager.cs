using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam client API once and grants achievements through it.
/// </summary>
public static class SteamManager
{
    public static bool Initialized { get; private set; }

    public static bool Initialize(uint appId)
    {
        // Asking the client to restart through Steam means this process should not go on.
        if (SteamAPI.RestartAppIfNecessary(new AppId_t(appId)))
        {
            Application.Quit();
            return false;
        }
        Initialized = SteamAPI.Init();
        return Initialized;
    }

    public static void GrantAchivement(string achievement)
    {
        if (!Initialized)
        {
            Debug.Log("Steam is not initialized, achievement not granted: " + achievement);
            return;
        }
        SteamUserStats.SetAchievement(achievement);
        SteamUserStats.StoreStats();
    }
}
