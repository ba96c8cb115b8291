/*
 * Plays the player character's voice lines as FMOD events attached to the player, and queues
 * matching subtitles. playVO either plays a line every time or rolls against a probability, with a
 * counter that forces a play after a run of skips. Lines with several variants go to
 * audio_playerVOSUBS, which picks one at random; the rest come from vo_lines, indexed by the
 * line's enum value. Subtitles go to the KOSubSystem found in the scene, when there is one and
 * subtitles are turned on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class audio_playerVOManager : class_audiotools
{
    /// <summary>
    /// Holds the most recent line played directly through getVO or playOverride.
    /// </summary>
    public FMOD.Studio.EventInstance vo_inst;

    /// <summary>
    /// Indexed by the integer value of voCharLine, so the enum's order must match these slots.
    /// </summary>
    [FMODUnity.EventRef]
    public string[] vo_lines = new string[15];

    /// <summary>
    /// Starts at 0, so the first probabilistic playVO call always plays, since 0 % 4 is 0.
    /// </summary>
    int randomCount = 0;
    /// <summary>
    /// Divisor for the forced play; a larger value allows longer runs of skipped lines.
    /// </summary>
    int randomLimiter = 4;

    /*inspector defined references***/
    private audio_playerAudioManager playerManager; 
    KOSubSystem subSys;
    public audio_playerVOSUBS playerVOSUBComp;

    void Awake()
    {
        playerManager = GetComponent<audio_playerAudioManager>();
        // This may find nothing, so every subtitle step checks subSys first.
        subSys = FindObjectOfType<KOSubSystem>();
        playerVOSUBComp = GetComponent<audio_playerVOSUBS>();
    }

    void Reset()
    {
        vo_lines[0] = "event:/vo/characters/ninja_daisuke/daisuke_atk";
        vo_lines[1] = "event:/vo/characters/ninja_daisuke/daisuke_dash";
        vo_lines[2] = "event:/vo/characters/ninja_daisuke/daisuke_dbJump";
        vo_lines[3] = "event:/vo/characters/ninja_daisuke/daisuke_death";
        vo_lines[4] = "event:/vo/characters/ninja_daisuke/daisuke_hurt";
        vo_lines[5] = "event:/vo/characters/ninja_daisuke/daisuke_hurt_flyoff";
        vo_lines[6] = "event:/vo/characters/ninja_daisuke/daisuke_jump";
        vo_lines[7] = "event:/vo/characters/ninja_daisuke/daisuke_landing";
        vo_lines[8] = "event:/vo/characters/ninja_daisuke/daisuke_pickup_gun";
        vo_lines[9] = "event:/vo/characters/ninja_daisuke/daisuke_select";
        vo_lines[10] = "event:/vo/characters/ninja_daisuke/daisuke_spawn";
        vo_lines[11] = "event:/vo/characters/ninja_daisuke/daisuke_special";
        vo_lines[12] = "event:/vo/characters/ninja_daisuke/daisuke_taunt";
        vo_lines[13] = "event:/vo/characters/ninja_daisuke/daisuke_victory";
        vo_lines[14] = "event:/vo/characters/ninja_daisuke/daisuke_taunt"; //unused, shares with taunt;
    }


    /// <summary>
    /// These seven lines are exactly the ones convertVOCHARtoEVOSUB maps, and each has a table of
    /// variants in audio_playerVOSUBS.
    /// </summary>
    public bool isolateSubLinesCheck(ELDATO.voCharLine _line)
    {
        bool bIsSubLine = false;

        if(_line == ELDATO.voCharLine.spawn ||
        _line == ELDATO.voCharLine.special ||
        _line == ELDATO.voCharLine.taunt ||
        _line == ELDATO.voCharLine.victory ||
        _line == ELDATO.voCharLine.ultReady ||
        _line == ELDATO.voCharLine.pickup_gun ||
        _line == ELDATO.voCharLine.death)
        {
            bIsSubLine = true;
        }


        return bIsSubLine;

    }

    public void playVO(ELDATO.voCharLine _line, int _probability = 0)
    {
        // Probability 0 plays the line every time and passes it to subtitles without randomizing;
        // values 1 to 99 roll below; any other value plays nothing.
        if (_probability == 0)
        {
            if(isolateSubLinesCheck(_line) && playerVOSUBComp != null)
            {
                // The subbed path picks and plays a variant itself and returns that variant's
                // event path, which is logged here.
                print(playerVOSUBComp.playSubbedLine(_line));
            }
            else
            {
                // Lines without variants, or a player with no audio_playerVOSUBS component, play
                // the single event from vo_lines.
                vo_inst = getVO(_line);
                FMODUnity.RuntimeManager.AttachInstanceToGameObject(vo_inst, playerManager.playerTransform, playerManager.playerRigidbody);
                vo_inst.start();
                vo_inst.release();
            }
            
            
            

            if (subSys)
            {
                sub_passVOToSub(false, _line);
            }
        }
        else if (_probability > 0 && _probability < 100)
        {
            int chance = Random.Range(1, 100);

            // Plays when chance is at most _probability, or when the counter forces it. E.g.
            // _probability 30 plays for chance 1..30, 30 of 99 outcomes. After a play, at most
            // three skips follow.
            if (randomCount % randomLimiter == 0 || chance <= _probability)
            {
                if (isolateSubLinesCheck(_line) && playerVOSUBComp != null)
                {
                    print(playerVOSUBComp.playSubbedLine(_line));

                }
                else
                {
                    vo_inst = getVO(_line);
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(vo_inst, playerManager.playerTransform, playerManager.playerRigidbody);
                    vo_inst.start();
                    vo_inst.release();
                }
                if (subSys)
                {

                    // Passing true makes the subtitle step randomly pick one of two adjacent
                    // subtitle entries.
                    sub_passVOToSub(true, _line);

                }
                // Resetting to 1 rather than 0 keeps the very next call from being forced.
                randomCount = 1;
            }
            else
            {
                randomCount++;
            }
            
            
            
        }
    }

    /*Used when the reference does not directly line up with the enumerated lines used for this character*/
    public FMOD.Studio.EventInstance playOverride(string _line)
    {
        // Takes a raw event path, so any event can be voiced from this player; the instance is
        // returned started but not released, leaving its lifetime to the caller.
        vo_inst = createInstance(_line);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(vo_inst, playerManager.playerTransform, playerManager.playerRigidbody);
        vo_inst.start();

        return vo_inst;
    }

    public FMOD.Studio.EventInstance getVO(ELDATO.voCharLine _line)
    {
        // The index must fall inside vo_lines; Reset fills 15 slots, 0 to 14.
        return createInstance(vo_lines[(int)_line]);
    }


    public void playAnnouncerKill()
    {
        // Unlike the character lines, this announcer line is not attached to the player.
        vo_inst = createInstance("event:/vo/announcer/gameplay/knockoff_vo_ann_playerElim_01_01");
        vo_inst.start();
        vo_inst.release();

    }

    public void playWin()
    {
        // Waits two seconds, then plays the taunt line with probability 0, so it always plays.
        StartCoroutine(win_delay(2f));
    }
    public void playFinalWin()
    {
        
            // Same two-second delay, then the victory line.
            StartCoroutine(final_delay(2f));
        
    }

    IEnumerator win_delay(float _wait = 2f)
    {
        yield return new WaitForSeconds(_wait);
        playVO(ELDATO.voCharLine.taunt);
    }
    IEnumerator final_delay(float _wait = 2f)
    {
        yield return new WaitForSeconds(_wait);
        playVO(ELDATO.voCharLine.victory);
    }

    void sub_passVOToSub(bool _randomize, ELDATO.voCharLine _line)
    {
        VO_Line refLine = VO_Line.None; 

        // Lines other than these six map to None, and None is never queued.
        switch (_line)
        {
            case ELDATO.voCharLine.pickup_gun: refLine = VO_Line.Pickup01; break;
            case ELDATO.voCharLine.select: refLine = VO_Line.Select01;break;
            case ELDATO.voCharLine.spawn: refLine = VO_Line.Spawn01; break;
            case ELDATO.voCharLine.taunt: refLine = VO_Line.Taunt01; break;
            case ELDATO.voCharLine.victory: refLine = VO_Line.Victory01; break;
            case ELDATO.voCharLine.special: refLine = VO_Line.Special01; break;
            default: refLine = VO_Line.None; break;
        }

        if(_randomize && refLine != VO_Line.None)
        {
           // Adds 0 or 1 to the enum value, so a randomized subtitle is either this member or the
           // one declared right after it.
           refLine +=  Random.Range(0, 2); //random between 1 and 2
        }
        // Queued only when subtitles are turned on; the speaker is taken from the KOpController on
        // this object.
        if (subSys.DisplaySubtitles && refLine != VO_Line.None) subSys.AddtoQueue(GetComponent<KOpController>().GetPC(), refLine);
    }
}
