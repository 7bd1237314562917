// Stand-in for the Steam client API (namespace Steamworks): the client is not on these machines, so
// this keeps the app id and the achievements set, in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static uint appId;
        internal static bool initialized;

        internal static void Reset()
        {
            appId = 0;
            initialized = false;
            SteamUserStats.achievements.Clear();
        }

        /// <summary>
        /// Takes the app id from the environment, as the client API does without a steam_appid.txt.
        /// </summary>
        public static bool Init()
        {
            uint.TryParse(Environment.GetEnvironmentVariable("SteamAppId"), out appId);
            initialized = appId != 0;
            return initialized;
        }
    }

    public static class SteamUserStats
    {
        internal static HashSet<string> achievements = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.initialized) return false;
            achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return SteamAPI.initialized;
        }

        public static bool StoreStats() { return SteamAPI.initialized; }
    }
}
