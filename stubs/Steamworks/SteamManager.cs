// Stand-in for Steamworks.NET's SteamManager helper script (Steam sign-in service; not the real library).
using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    internal static SteamManager s_instance;
    protected bool m_bInitialized;

    // Made on first use, as the helper script does.
    protected static SteamManager Instance =>
        s_instance == null ? new GameObject("SteamManager").AddComponent<SteamManager>() : s_instance;

    public static bool Initialized => Instance.m_bInitialized;

    protected virtual void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
            return;
        s_instance = null;
        if (m_bInitialized)
            SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (m_bInitialized)
            SteamAPI.RunCallbacks();
    }
}
