/*
 * Holds one player's saved profile and writes or reads it as XML. It stores a name, win and
 * elimination tallies, a few option flags and two ten-slot button-to-action tables, standard and
 * simple. The parameterless constructor fills both tables with their defaults, the copy
 * constructor takes over only the tables and singleAxis, and SetDefault restores either table on
 * its own. SetInputAction rebinds one slot at a time. Load rebuilds a profile through the
 * parameterless constructor, so values stored in the file replace those defaults.
 */
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;
public class PlayerProfile
{
    [XmlAttribute("username")]
    public string profileName;
    public int wins;
    public int eliminations;
    public float blocksDestroyedAverage;
    public bool slideDown;

    [HideInInspector]
    public bool singleAxis;

    public PlayerCharacter lastCharacter;
    public int lastPalette;
    public bool disabled;
    public bool inUse;
    public bool deletedProfile;

    /// <summary>
    /// The index is a button slot and the value is the action it triggers; the constructors,
    /// SetDefault and SetInputAction all assume ten slots, 0 to 9.
    /// </summary>
    public ButtonAction[] playerActions = new ButtonAction[10];
    public ButtonAction[] playerActionSimple = new ButtonAction[10];
    public bool defaultProfile = true;

    public PlayerProfile()
    {
        // Without an initialized Steam connection, profileName stays null here.
        if(SteamManager.Initialized)
            this.profileName = Steamworks.SteamFriends.GetPersonaName();

        this.wins = 0;
        this.eliminations = 0;
        this.blocksDestroyedAverage = 0;

        playerActions = new ButtonAction[10];
        playerActions[0] = ButtonAction.SpecialMove;
        playerActions[1] = ButtonAction.SpecialMove;
        playerActions[2] = ButtonAction.SpecialAttack;
        playerActions[3] = ButtonAction.SpecialAttack;
        playerActions[4] = ButtonAction.Dash;
        playerActions[5] = ButtonAction.Pickup;
        playerActions[6] = ButtonAction.Jump;
        playerActions[7] = ButtonAction.Attack;
        playerActions[8] = ButtonAction.SpecialMove;
        playerActions[9] = ButtonAction.SpecialAttack;

        playerActionSimple = new ButtonAction[10];
        playerActionSimple[0] = ButtonAction.Jump;
        playerActionSimple[1] = ButtonAction.SpecialMove;
        playerActionSimple[2] = ButtonAction.Dash;
        playerActionSimple[3] = ButtonAction.Pickup;
        playerActionSimple[4] = ButtonAction.Dash;
        playerActionSimple[5] = ButtonAction.Pickup;
        playerActionSimple[6] = ButtonAction.SpecialAttack;
        playerActionSimple[7] = ButtonAction.Attack;
        playerActionSimple[8] = ButtonAction.None;
        playerActionSimple[9] = ButtonAction.None;
    }

   /// <summary>
   /// The new profile gets its own arrays, so rebinding either profile later leaves the other
   /// unchanged; the caller sets the name, as NewProfileCopy does.
   /// </summary>
   public PlayerProfile(PlayerProfile copy)
    {
        /* don't copy player name and wins/eliminations */
        playerActions = new ButtonAction[10];
        playerActions[0] = copy.playerActions[0];
        playerActions[1] = copy.playerActions[1];
        playerActions[2] = copy.playerActions[2];
        playerActions[3] = copy.playerActions[3];
        playerActions[4] = copy.playerActions[4];
        playerActions[5] = copy.playerActions[5];
        playerActions[6] = copy.playerActions[6];
        playerActions[7] = copy.playerActions[7];
        playerActions[8] = copy.playerActions[8];
        playerActions[9] = copy.playerActions[9];

        playerActionSimple = new ButtonAction[10];
        playerActionSimple[0] = copy.playerActionSimple[0];
        playerActionSimple[1] = copy.playerActionSimple[1];
        playerActionSimple[2] = copy.playerActionSimple[2];
        playerActionSimple[3] = copy.playerActionSimple[3];
        playerActionSimple[4] = copy.playerActionSimple[4];
        playerActionSimple[5] = copy.playerActionSimple[5];
        playerActionSimple[6] = copy.playerActionSimple[6];
        playerActionSimple[7] = copy.playerActionSimple[7];
        playerActionSimple[8] = copy.playerActionSimple[8];
        playerActionSimple[9] = copy.playerActionSimple[9];

        this.singleAxis = copy.singleAxis;
    }

    /// <summary>
    /// Only the standard table is set; playerActionSimple keeps the field initializer's array of
    /// ten value-0 entries, and Steam is not queried.
    /// </summary>
    public PlayerProfile(string name)
    {
        this.profileName = name;

        playerActions = new ButtonAction[10];
        playerActions[0] = ButtonAction.SpecialMove;
        playerActions[1] = ButtonAction.SpecialMove;
        playerActions[2] = ButtonAction.SpecialAttack;
        playerActions[3] = ButtonAction.SpecialAttack;
        playerActions[4] = ButtonAction.Dash;
        playerActions[5] = ButtonAction.Pickup;
        playerActions[6] = ButtonAction.Jump;
        playerActions[7] = ButtonAction.Attack;
        playerActions[8] = ButtonAction.SpecialMove;
        playerActions[9] = ButtonAction.SpecialAttack;
    }

    /// <summary>
    /// standard picks which table is reset; the other table is left as it is.
    /// </summary>
    public void SetDefault(bool standard = true)
    {
        if(standard)
        {
            playerActions[0] = ButtonAction.SpecialMove;
            playerActions[1] = ButtonAction.SpecialMove;
            playerActions[2] = ButtonAction.SpecialAttack;
            playerActions[3] = ButtonAction.SpecialAttack;
            playerActions[4] = ButtonAction.Dash;
            playerActions[5] = ButtonAction.Pickup;
            playerActions[6] = ButtonAction.Jump;
            playerActions[7] = ButtonAction.Attack;
            playerActions[8] = ButtonAction.SpecialMove;
            playerActions[9] = ButtonAction.SpecialAttack;
        }
        else
        {
            playerActionSimple[0] = ButtonAction.Jump;
            playerActionSimple[1] = ButtonAction.SpecialMove;
            playerActionSimple[2] = ButtonAction.Dash;
            playerActionSimple[3] = ButtonAction.Pickup;
            playerActionSimple[4] = ButtonAction.Dash;
            playerActionSimple[5] = ButtonAction.Pickup;
            playerActionSimple[6] = ButtonAction.SpecialAttack;
            playerActionSimple[7] = ButtonAction.Attack;
            playerActionSimple[8] = ButtonAction.None;
            playerActionSimple[9] = ButtonAction.None;
        }
    }

    public void Save(string path)
    {
        XmlSerializer Serializer = new XmlSerializer(typeof(PlayerProfile));

        // FileMode.Create replaces any existing file at path, and the text is written with the
        // UTF-16 encoding.
        using (StreamWriter stream = new StreamWriter(new FileStream(path, FileMode.Create), UTF8Encoding.GetEncoding("UTF-16")))
        {
            Serializer.Serialize(stream, this);
        }
    }

    public static PlayerProfile Load(string path)
    {
        XmlSerializer Serializer = new XmlSerializer(typeof(PlayerProfile));
        using(FileStream stream = new FileStream(path, FileMode.Open))
        {
            // A missing path makes the FileStream constructor throw, and malformed XML makes
            // Deserialize throw.
            return Serializer.Deserialize(stream) as PlayerProfile;
        }
    }

    /// <summary>
    /// button is a slot index into the table chosen by standard; indices above 9 are logged and
    /// ignored.
    /// </summary>
    public void SetInputAction(int button, ButtonAction newAction, bool standard = true)
    {
        if(button > 9)
        {
            Debug.Log("Button input out of index");
            return;
        }

        if(standard)
            playerActions[button] = newAction;
        else
            playerActionSimple[button] = newAction;

        Debug.Log("Button " + button + " set to " + newAction);
    }

    /// <summary>
    /// Exchanges two slots of the standard table only.
    /// </summary>
    void SwapInputActions(int b1, int b2)
    {
        ButtonAction swap = playerActions[b1];
        playerActions[b1] = playerActions[b2];
        playerActions[b2] = swap;
    }

    /// <summary>
    /// Tallies change only in memory; they reach disk when Save is called.
    /// </summary>
    public void AddElims(int _elims = 1)
    {
        eliminations += _elims;
    }

    public void AddWin(int _wins = 1)
    {
        wins += _wins;
    }
}
