using UnityEngine;
using Steamworks;


/// <summary>
/// Polls gameplay flags each frame and unlocks the matching Steam achievements once stats have been
/// received.
/// </summary>
[DisallowMultipleComponent]
public class SteamCheeves : MonoBehaviour
{//keep instance so we can change achievement
    public static SteamCheeves instance = null;

    //record our gameID
    private AppId_t iAppID;
    private bool initialized = false;

    //record if we've recived stats
    private bool recievedStats = false;
    /* These record the information we recieved back */
    protected Callback<UserStatsReceived_t> m_OnUserStatsRecieved;
    protected Callback<UserAchievementStored_t> m_OnAchievementStored;

    public bool Cheeve_Bomb = false;
    public bool Cheeve_YelSnow = false;
    public bool Cheeve_Whoops = false;
    public bool Cheeve_Destructive = false;
    public bool Cheeves_Hasha = false;

    //Contains info about each achievement
    private enum Achievement : int
    {
        /// <summary>
        /// Member names are sent to Steam through ToString() as achievement API names, so renaming
        /// one changes the ID it unlocks.
        /// </summary>
        ACH_BOMB = 0,   // 1. Drop a bomb after a Ninja Teleport
        ACH_LEMON = 1,  // 2. Fire Miyuki's ultimate as player 3
        ACH_WHOOPS = 2, // 3. Die in the first 5 seconds of a game
        ACH_DESTRUCTIVE = 3, // 4. Destroy all destrucable blocks before Judgement
        ACH_HASHA = 4, // 5. Reset and maximize your jumps back to 3 with a well timed Judai Ultimate
        ACH_DIGGER = 5, // Destory 100 blocks
        ACH_BURROWER = 6, // Destory 500 blocks
        ACH_EXCAVATOR = 7, // Destroy 1000 blocks
    };

    //Used to make the achievements easier to manage
    private class Achievement_t
    {
        public Achievement m_iID;
        public string m_sName;
        public string m_sDesc;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement.
        /// </summary>
        /// <param name="ID">The 'API Name Progress Stat' used to uniquely identify the achievement.</param>
        /// <param name="name">The name of the achievement.</param>
        /// <param name="desc">The description of the achievement.</param>
        public Achievement_t(Achievement ID, string name, string desc)
        {
            m_iID = ID;
            m_sName = name;
            m_sDesc = desc;
            m_bAchieved = false;
        }
    };

    /// <summary>
    /// Names and descriptions here are replaced with Steam's display text when the achievement is
    /// found.
    /// </summary>
    private Achievement_t[] achievList =
    {
        new Achievement_t(Achievement.ACH_BOMB, "Drop a bomb after a Ninja Teleport", ""),
        new Achievement_t(Achievement.ACH_LEMON, "Fire Miyuki's ultimate as player 3", ""),
        new Achievement_t(Achievement.ACH_WHOOPS, "Die in the first 5 seconds of a game", ""),
        new Achievement_t(Achievement.ACH_DESTRUCTIVE, "Destroy all destrucable blocks before Judgement", ""),
        new Achievement_t(Achievement.ACH_HASHA, "Recharge all of your jumps with a well timed Judai Ultimate", ""),
        new Achievement_t(Achievement.ACH_DIGGER, "Destroy 100 blocks", ""),
        new Achievement_t(Achievement.ACH_BURROWER, "Destroy 500 blocks", ""),
        new Achievement_t(Achievement.ACH_EXCAVATOR, "Destroy 1000 blocks", ""),
    };

    void Awake()
    {
        // A later duplicate destroys its whole GameObject and keeps the first instance.
        if (instance != null)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    // Use this for initialization
    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            // Callbacks are registered only if Steam was up when enabled; without them stats never
            // arrive and Update never gets past the recievedStats check.
            m_OnUserStatsRecieved = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_OnAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
            initialized = false;
            iAppID = SteamUtils.GetAppID();
            // The result is not kept; initialized stays false, so Update's first pass requests
            // again and records success.
            RequestStats();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!SteamManager.Initialized)
            return;

        // Retried every frame until a request is accepted, e.g. after the user logs on.
        if (!initialized)
            initialized = RequestStats();

        if (!recievedStats)
            return;

        // Flags are set by gameplay code such as the Ninja bomb drop; achievements already marked
        // achieved are skipped.
        foreach (Achievement_t i in achievList)
        {
            if (i.m_bAchieved)
                continue;
            switch (i.m_iID)
            {
                case Achievement.ACH_BOMB:
                    if (Cheeve_Bomb)
                    {
                        SetAchievement(i.m_iID.ToString());
                    }
                    break;
                case Achievement.ACH_LEMON:
                    if (Cheeve_YelSnow)
                    {
                        SetAchievement(i.m_iID.ToString());
                    }
                    break;
                case Achievement.ACH_WHOOPS:
                    if (Cheeve_Whoops)
                    {
                        SetAchievement(i.m_iID.ToString());
                    }
                    break;
                case Achievement.ACH_DESTRUCTIVE:
                    if (Cheeve_Destructive)
                    {
                        SetAchievement(i.m_iID.ToString());
                    }
                    break;
                case Achievement.ACH_HASHA:
                    if (Cheeves_Hasha)
                    {
                        SetAchievement(i.m_iID.ToString());
                    }
                    break;
            }
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // Callbacks for other app IDs and failed results are ignored.
        if ((uint)iAppID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Hey got achievements from steam!");
                recievedStats = true;

                //load achievments
                foreach (Achievement_t ach in achievList)
                {
                    // Fills m_bAchieved through the out parameter; a false return means Steam does
                    // not know the name.
                    bool ret = SteamUserStats.GetAchievement(ach.m_iID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        ach.m_sName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_iID.ToString(), "name");
                        ach.m_sDesc = SteamUserStats.GetAchievementDisplayAttribute(ach.m_iID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for '" + ach.m_iID + "\nMay not be registered.");
                    }
                }
            }
        }
    }

    //notification that we successfully unlocked an achievement
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        //don't worry if it's not for us
        if ((uint)iAppID == pCallback.m_nGameID)
        {
            // Zero max progress marks a full unlock rather than a progress notification.
            if (pCallback.m_nMaxProgress == 0)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
        }
    }

    //simple function to ask for updated information about all of our achievements
    private bool RequestStats()
    {
        // Is Steam loaded? If not we can't get stats.
        if (!SteamManager.Initialized)
        {
            return false;
        }

        // Is the user logged on? If not we can't get stats.
        if (!SteamUser.BLoggedOn())
        {
            return false;
        }
        // True only means the request was sent; the data arrives later in OnUserStatsReceived.
        return SteamUserStats.RequestCurrentStats();
    }

    //fires off the "toggle achievment" state
    private bool SetAchievement(string ID)
    {
        // Ignored until a stats request has been accepted; StoreStats uploads the change.
        if (initialized)
        {
            SteamUserStats.SetAchievement(ID);
            return SteamUserStats.StoreStats();
        }
        return false;
    }
}
