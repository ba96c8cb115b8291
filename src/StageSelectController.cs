/*
 * Drives the stage-select screen. Buttons send DisplayStage to preview a stage and remember it,
 * and StageLoad loads a stage by its index into stageNames through the LevelLoader, with index 8
 * meaning a random stage. SetSpawnInfo fills the player portraits from the chosen characters, and
 * the two transition methods slide the character and stage panels in opposite directions and
 * update the top bar text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;
using UnityEngine.UI;

public class StageSelectController : MonoBehaviour {

    public string[] stageNames;
    public string[] stagePreviewName;
    public Sprite[] stagePreviews;
    public Image[] playerPortraits;
    public Sprite[] SpritePortraits;

    public LevelLoader levelLoader;
    public Image levelPreview;
    public tk2dTextMesh topBarText;
    public Text topBarUnityText;

    public GameObject UI_charsel, UI_stagsel;
    public Text UI_stagePreviewName;

    bool stageSelect;

    GameObject spawnInfoObj;
    SelectSpawnInfo spawnInfo;
    /// <summary>
    /// Index last passed to DisplayStage; it starts at 0 from Start and is what
    /// StageLoadLastSelected loads.
    /// </summary>
    int currSelection;

    // ref to the music playing object instance
    public audioPersistScript audioBgmEmitterInstance;

    void Start()
    {
        audioBgmEmitterInstance = FindObjectOfType<audioPersistScript>();

        DisplayStage(0);
    }

    /// <summary>
    /// Portrait x follows player slot x, so playerPortraits needs at least as many entries as
    /// playerTypes. SpritePortraits index 0 is the empty slot and 1 to 7 follow the listed
    /// characters, and a type with no case keeps its portrait's current sprite.
    /// </summary>
    void SetSpawnInfo(GameObject infoObject)
    {
        spawnInfoObj = infoObject;
        spawnInfo = spawnInfoObj.GetComponent<SelectSpawnInfo>();

        for(int x = 0; x < spawnInfo.playerTypes.Length; x++)
        {
            switch(spawnInfo.playerTypes[x])
            {
                case PlayerCharacter.None:
                    playerPortraits[x].sprite = SpritePortraits[0];
                    break;
                case PlayerCharacter.MagicalGirl:
                    playerPortraits[x].sprite = SpritePortraits[1];
                    break;
                case PlayerCharacter.Ninja:
                    playerPortraits[x].sprite = SpritePortraits[2];
                    break;
                case PlayerCharacter.Mecha:
                    playerPortraits[x].sprite = SpritePortraits[3];
                    break;
                case PlayerCharacter.PsyFighter:
                    playerPortraits[x].sprite = SpritePortraits[4];
                    break;
                case PlayerCharacter.Sports:
                    playerPortraits[x].sprite = SpritePortraits[5];
                    break;
                case PlayerCharacter.Fencergal:
                    playerPortraits[x].sprite = SpritePortraits[6];
                    break;
                case PlayerCharacter.Cardgames:
                    playerPortraits[x].sprite = SpritePortraits[7];
                    break;
            }
        }
    }

    void TransitionToStageSelect() {
        stageSelect = true;
        topBarText.text = "Stage Select";
        topBarUnityText.text = "Stage Select";
        // Slides the stage panel to the origin and pushes the character panel to x = -6 over 0.6
        // s; TransitionToCharacterSelect mirrors this and sends the stage panel to x = 6.
        StartCoroutine(UI_stagsel.GetComponent<UI_MitarixTweener>().RectTween(new Vector3(0f, 0f), 0.6f));
        StartCoroutine(UI_charsel.GetComponent<UI_MitarixTweener>().RectTween(new Vector3(-6f, 0f), 0.6f));
    }

    void TransitionToCharacterSelect() {
        stageSelect = false;
        topBarText.text = "Character Select";
        topBarUnityText.text = "Character Select";
        StartCoroutine(UI_stagsel.GetComponent<UI_MitarixTweener>().RectTween(new Vector3(6f, 0f), 0.6f));
        StartCoroutine(UI_charsel.GetComponent<UI_MitarixTweener>().RectTween(new Vector3(0f, 0f), 0.6f));
        // hand control back to the character select
        FindObjectOfType<CharacterSelectController>().SendMessage("SwitchToCharacterSelect");
    }

    /// <summary>
    /// stagePreviews and stagePreviewName are indexed by the same ID, so both need an entry for
    /// every ID a button can send.
    /// </summary>
    void DisplayStage(int stageID)
    {
        levelPreview.sprite = stagePreviews[stageID];
        UI_stagePreviewName.text = stagePreviewName[stageID];
        currSelection = stageID;
    }

    void StageLoadLastSelected() {
        // Unity's object test skips this when the music object is absent or already destroyed;
        // otherwise the object is removed before the level loads.
        if (audioBgmEmitterInstance) {
            print(audioBgmEmitterInstance);
            Destroy(audioBgmEmitterInstance.gameObject);
        }

        // if random was picked, pick a random
        if (currSelection == 8) {   // THIS HARD-CODES THE MAX STAGE ID. BAD? YEAH TOTALLY.
            // The int overload of Random.Range excludes its upper bound, so this picks a stage ID
            // from 0 to 7.
            currSelection = Random.Range(0, 8);
        }
            levelLoader.LoadLevelByString(stageNames[currSelection]);
    }

    /// <summary>
    /// Same flow as StageLoadLastSelected but for the ID passed in; stageNames needs entries 0 to 7
    /// to cover the random pick.
    /// </summary>
    void StageLoad(int stageID)
    {
        if (audioBgmEmitterInstance) {
            Destroy(audioBgmEmitterInstance.gameObject);
        }

        // if random was picked, pick a random
        if (stageID == 8) {   // THIS HARD-CODES THE MAX STAGE ID. BAD? YEAH TOTALLY.
            stageID = Random.Range(0,8);
        }
        levelLoader.LoadLevelByString(stageNames[stageID]);

    }
}
