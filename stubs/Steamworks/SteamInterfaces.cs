// Stand-in for Steamworks.NET's SteamFriends, SteamUtils, SteamUser and SteamUserStats (Steam sign-in service; not the real library).
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            SteamAPI.Check();
            return SteamAPI.PersonaName;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamAPI.Check();
            return (AppId_t)SteamAPI.AppId;
        }
    }

    public static class SteamUser
    {
        public static bool BLoggedOn()
        {
            SteamAPI.Check();
            return SteamAPI.LoggedOn;
        }
    }

    public static class SteamUserStats
    {
        // Answered by a UserStatsReceived_t at the next SteamAPI.RunCallbacks().
        public static bool RequestCurrentStats()
        {
            if (!SteamUser.BLoggedOn()) return false;
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAchievement a = Find(pchName);
            pbAchieved = a != null && a.Set;
            return a != null;
        }

        /// <summary>
        /// Gives back the API name itself as the display text for the key "name" and an empty
        /// string for any other key, unlike Steam, which returns the configured display name or
        /// description.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey) =>
            Find(pchName) != null && pchKey == "name" ? pchName : "";

        public static bool SetAchievement(string pchName)
        {
            SteamAchievement a = Find(pchName);
            if (a != null) a.Set = true;
            return a != null;
        }

        // Uploads what was set; each newly stored achievement is answered by a UserAchievementStored_t.
        public static bool StoreStats()
        {
            // Posts no UserStatsStored_t, which Steam sends after each StoreStats call.
            if (!SteamUser.BLoggedOn() || !SteamAPI.statsLoaded) return false;
            foreach (var p in SteamAPI.Achievements)
            {
                if (!p.Value.Set || p.Value.Stored) continue;
                p.Value.Stored = true;
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = SteamAPI.AppId, m_rgchAchievementName = p.Key });
            }
            return true;
        }

        static SteamAchievement Find(string name)
        {
            SteamAPI.Check();
            return SteamAPI.statsLoaded && SteamAPI.Achievements.TryGetValue(name, out SteamAchievement a) ? a : null;
        }
    }
}
