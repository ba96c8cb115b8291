/*
 * Acts as one stage tile. While a PlayerCursor overlaps it, it plays a hover sound, asks the
 * controller to preview its stage once per entry and greys itself, and it sends StageLoad when the
 * cursor's action is pressed. Leaving resets these flags.
 */
using UnityEngine;
using FMODUnity;
using TKFM;
using XInputDotNetPure;

public class StageSelectButton : MonoBehaviour
{ 

    public int stageID;
    public StageSelectController controller;

    bool isHover, previewSet;
    /// <summary>
    /// Shared by every button; the first Start to run finds the manager.
    /// </summary>
    public static audio_UiManager audio_inst;
    public audioUI audio_hoverSound, audio_clickSound;
    bool hoverSoundPlayed;

    SpriteRenderer rend;
    Color grey = new Color(0.4117647f, 0.4117647f, 0.4117647f, 1.0f);

    void Start()
    {
        if(audio_inst == null)
        {
            audio_inst = FindObjectOfType<audio_UiManager>();
        }
        rend = GetComponent<SpriteRenderer>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            if (!hoverSoundPlayed)
            {
                audio_inst.playUI(audio_hoverSound);
                hoverSoundPlayed = true;
            }

            PlayerCursor pCur = other.GetComponent<PlayerCursor>();
            isHover = true;

            // previewSet limits the DisplayStage message and the grey tint to once per entry,
            // since OnTriggerStay fires on every physics step.
            if (!previewSet)
            {
                controller.SendMessage("DisplayStage", stageID);
                previewSet = true;
                rend.color = grey;
            }

            if (pCur.actionPressed && isHover)
            {
                OnButtonDown();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerCursor>())
        {
            isHover = false;
            hoverSoundPlayed = false;
            previewSet = false;
            rend.color = Color.white;
        }
    }

    void OnButtonDown()
    {
        audio_inst.playUI(audio_clickSound);
        controller.SendMessage("StageLoad", stageID);
    }
}
