using System;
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
        // The client API reads the app id from the environment when no steam_appid.txt is beside
        // the game.
        Environment.SetEnvironmentVariable("SteamAppId", appId.ToString());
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
