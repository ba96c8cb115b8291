// Stand-in for Steamworks.NET's AppId_t, EResult and callback structs (Steam sign-in service; not the real library).
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public static explicit operator AppId_t(uint value) => new AppId_t { m_AppId = value };

        public static explicit operator uint(AppId_t that) => that.m_AppId;
    }

    public enum EResult
    {
        k_EResultOK = 1,
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nMaxProgress;
    }
}
