/*
 * Plays one randomly chosen variant of a voice line from a table of event paths filled in the
 * inspector, with the sound attached to the player. playSubbedLine turns the voice line into a
 * table index, picks one option and plays it.
 */
using UnityEngine;

public class audio_playerVOSUBS : class_audiotools
{
    public audio_playerAudioManager playerManager;

    [System.Serializable]
    public struct audio_VOSUBDatabase
    {
        /// <summary>
        /// Name only labels the entry in the inspector; the entry's position, not its name, decides
        /// which line uses it.
        /// </summary>
        public string Name;
        [FMODUnity.EventRef]
        public string[] lineOptions;
    }

    public audio_VOSUBDatabase[] database;

    private void Awake()
    {
        playerManager = GetComponent<audio_playerAudioManager>();
       
    }

    private void Reset()
    {
        // Seven entries in the order of convertVOCHARtoEVOSUB's cases; their option arrays start
        // empty and must be filled in the inspector.
        database = new audio_VOSUBDatabase[7];

        database[0].Name = "Spawn";
        database[1].Name = "Special";
        database[2].Name = "Taunt";
        database[3].Name = "Victory";
        database[4].Name = "UltReady";
        database[5].Name = "Pickup";
        database[6].Name = "Death";
    }


    public string playSubbedLine(ELDATO.voCharLine _voLine)
    {
        ELDATO.eVOSUBLines curLine = convertVOCHARtoEVOSUB(_voLine);
        int enumNum = (int)curLine;

        // Random.Range with ints excludes the upper bound, so three options give index 0, 1 or 2;
        // each entry needs at least one option.
        int selectedLine = Random.Range(0, database[enumNum].lineOptions.Length);

        string curEvent = database[enumNum].lineOptions[selectedLine];

        FMOD.Studio.EventInstance tempInt = createInstance(curEvent);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(tempInt, playerManager.playerTransform, playerManager.playerRigidbody);
        tempInt.start();
        tempInt.release();

        return curEvent;
    }


    public ELDATO.eVOSUBLines convertVOCHARtoEVOSUB(ELDATO.voCharLine _line)
    {
        switch (_line)
        {
            case ELDATO.voCharLine.spawn: return ELDATO.eVOSUBLines.spawn;
            case ELDATO.voCharLine.special: return ELDATO.eVOSUBLines.special;
            case ELDATO.voCharLine.taunt: return ELDATO.eVOSUBLines.taunt;
            case ELDATO.voCharLine.victory: return ELDATO.eVOSUBLines.victory;
            case ELDATO.voCharLine.ultReady: return ELDATO.eVOSUBLines.ultReady;
            case ELDATO.voCharLine.pickup_gun: return ELDATO.eVOSUBLines.pickup;
            case ELDATO.voCharLine.death: return ELDATO.eVOSUBLines.death;
        }

        // Any line without a variant table falls back to the taunt entry.
        return ELDATO.eVOSUBLines.taunt;

    }

}
