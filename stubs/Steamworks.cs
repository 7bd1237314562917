// Stand-in for the Steam client API (namespace Steamworks): the client is not on these machines, so
// this keeps the app id and the achievements set, in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
    }

    public static class SteamAPI
    {
        internal static AppId_t appId;
        internal static bool initialized;

        internal static void Reset()
        {
            appId = default(AppId_t);
            initialized = false;
            SteamUserStats.achievements.Clear();
        }

        /// <summary>
        /// Records the app id; no restart through the client is needed here.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            appId = unOwnAppID;
            return false;
        }

        public static bool Init()
        {
            initialized = appId.m_AppId != 0;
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
