using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Portrait that slides in from the right when a special is used. SetPlayer and SetLines must be
/// called right after it is spawned, before its first frame, because Start begins the coroutine
/// that reads both.
/// </summary>
public class SpecialPortraitBehavior : MonoBehaviour {
    public Image attackingCharacter; // the image of the attacking player whose special this is

    public Sprite Ace, Cosmo, Driver, Jiro, Judai, Miyuki, Saito, Tachibana; // player character portraits used

    private ActionLines actionLines; // the manga-style action lines
    private float lerpInTime = .3f, pauseTime = .8f, lerpOutTime = .3f; // times for the lerping and pause
    /// <summary>
    /// endPos is never assigned, so it stays at zero: the portrait slides from 900 units right of
    /// its parent's origin to that origin.
    /// </summary>
    private Vector3 startPos = Vector3.right * 900f, endPos; // the start and end positions of the UI for the portrait

    public Image bg; // the background of the player portrait

    // the colors of the players and map for the background
    private Color p1 = new Color(1, 34f / 255f, 34f / 255f, 1),  p2 = new Color(81f / 255f, 233f / 255f, 1, 1), 
                  p3 = new Color(224f / 255f, 1, 28f / 255f, 1), p4 = new Color(123f / 255f, 240f / 255f, 124f / 255f, 1);

    public KOpController player; // the player who called the special

    void Start() {
        // pause other players
        Object.FindObjectOfType<PlayerStart>().SendMessage("PausePlayers", true);

        StartCoroutine(SpecialPortraitLerpBehavior(lerpInTime, pauseTime, lerpOutTime)); // start the 'special'
    }

    public void SetLines(ActionLines lines) {
        actionLines = lines; // set the action lines ref
    }

    public void SetPlayer(KOpController _player) {
        player = _player; // set the player

        // set the background color to the local colors
        switch (player.GetPID()) {
            case XInputDotNetPure.PlayerIndex.One:
                bg.color = p1;
                break;
            case XInputDotNetPure.PlayerIndex.Two:
                bg.color = p2;
                break;
            case XInputDotNetPure.PlayerIndex.Three:
                bg.color = p3;
                break;
            case XInputDotNetPure.PlayerIndex.Four:
                bg.color = p4;
                break;
        }
    }

    // set the character images based on what the player has selected
    public void SetSprite(PlayerCharacter attackingCharacterType) {
        // Character types with no case here, such as None, keep whatever sprite was already set.
        switch (attackingCharacterType) {
            case PlayerCharacter.MagicalGirl:
                attackingCharacter.sprite = Miyuki;
                break;
            case PlayerCharacter.Ninja:
                attackingCharacter.sprite = Tachibana;
                break;
            case PlayerCharacter.Mecha:
                attackingCharacter.sprite = Jiro;
                break;
            case PlayerCharacter.PsyFighter:
                attackingCharacter.sprite = Driver;
                break;
            case PlayerCharacter.Sports:
                attackingCharacter.sprite = Judai;
                break;
            case PlayerCharacter.Fencergal:
                attackingCharacter.sprite = Saito;
                break;
            case PlayerCharacter.Cardgames:
                attackingCharacter.sprite = Ace;
                break;
            case PlayerCharacter.CosmicLad:
                attackingCharacter.sprite = Cosmo;
                break;
        }
    }

    // the coroutine for the character portrait, action lines and camera focus
    IEnumerator SpecialPortraitLerpBehavior(float timeIn, float timePause, float timeOut) {
        var cam = Object.FindObjectOfType<CameraController>(); // get the camera
        float elapsedTime = 0; // keep track of how long it has been

        // Coroutines resumed by yield return null still run at timeScale 0, so the loops below
        // keep going while gameplay is frozen.
        Time.timeScale = 0; // pause the game

        cam.SpecialPortraitMoveCamera(player.transform.position, cam._minZoom, lerpInTime, false); // starting focusing the camera

        // lerp the UI in
        while (elapsedTime < timeIn) {
            // Time.deltaTime is 0 while timeScale is 0, so the timers step by Time.fixedDeltaTime,
            // a fixed amount per frame.
            elapsedTime += Time.fixedDeltaTime;

            // Vector3.Lerp clamps t to 1, so overshooting timeIn on the last frame lands exactly
            // on endPos.
            GetComponent<RectTransform>().localPosition = Vector3.Lerp(startPos, endPos, elapsedTime / timeIn); // lerp the UI position
            yield return null;
        }

        elapsedTime = 0;
        // pause while other lines show
        while (elapsedTime < timePause) {
            elapsedTime += Time.fixedDeltaTime;
            yield return null;
        }

        elapsedTime = 0;
        // let the camera move back and begin to lerp the UI out
        cam.SetManualCamera(false); // let the camera behave normally
        actionLines.FadeOut(lerpOutTime); // fade out the action lines

        // lerp the ui out while the camera zooms back out
        while (elapsedTime < timeOut) {
            elapsedTime += Time.fixedDeltaTime;

            GetComponent<RectTransform>().localPosition = Vector3.Lerp(endPos, startPos, elapsedTime / timeOut); // keep lerping the UI back to offscreen

            yield return null;
        }

        // timeScale persists across frames and scenes, so this must run before the object is
        // destroyed or the game stays frozen.
        Time.timeScale = 1; // unpause the game

        // unpause other players
        Object.FindObjectOfType<PlayerStart>().SendMessage("PausePlayers", false);

        Object.Destroy(gameObject); // destroy this portrait
    }
}   // class SpecialPortraitBehavior

// class Name: SpecialPortraitBehavior
// Description: Controls the look and actions of the special portraits. An element in the AAAction object.
//                  Is a large image of the character, set by what character called the special. Lerps
//                  on screen and works with ActionLines to control the camera focus.
// Class Contains: SetLines(), SetPlayer(), SetSprite(), IEnumerator SpecialPortraitLerpBehavior(), public vars
