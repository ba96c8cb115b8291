/*
 * Watches one gamepad for a fresh Start press. Unless the camera is in manual mode, it freezes
 * time, sends OnPause to every active player and opens a pause menu under the scene's Canvas;
 * Reactivate undoes this. The static paused flag is shared by all instances, so further presses
 * open no second menu until Reactivate clears it.
 */
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.UI;

public class PlayerStart : MonoBehaviour {
	[HideInInspector]
	public static bool paused = false;

	[HideInInspector]
	public PlayerIndex playerID;
	private GamePadState prevState;
	private GamePadState curState;
	private KOpController[] allPlayers;

	[HideInInspector]
	public Canvas mainCanvas;
	private Image canvasBG;
	private CameraController cam;

	void Awake() {
		// paused is static and can outlive a scene load, so each new instance clears it.
		paused = false;
		mainCanvas = FindObjectOfType<Canvas>();
		cam = FindObjectOfType<CameraController> ();
	}

	void Initialize(PlayerIndex pid) {
		playerID = pid;
	}

	// Use this for initialization
	void Start () {
		allPlayers = FindObjectsOfType<KOpController>();
	}
	
	// Update is called once per frame
	void Update () {
		// Edge detection: only a Released-to-Pressed change between frames counts, so holding
		// Start pauses once.
		prevState = curState;
		curState = GamePad.GetState(playerID);

		if ((prevState.Buttons.Start == ButtonState.Released) && (curState.Buttons.Start == ButtonState.Pressed) && !cam.InManualCamera()) {
			Time.timeScale = 0;
			PauseGame();
		}
	}

	private void Reactivate() {
		paused = false;
		Time.timeScale = 1;
		// Clears input axes so the press that closed the menu does not carry into gameplay.
		Input.ResetInputAxes();
		PausePlayers(false);
	}

	void PauseGame() {
		if (paused) return;
		paused = true;
		PausePlayers(true);
		// Spawned 1200 units to the right; SetParent with worldPositionStays false keeps that
		// value as the local position inside the canvas.
		GameObject pMenu = Instantiate(Resources.Load("UI/PauseMenu"), Vector3.right * 1200, Quaternion.identity) as GameObject;
		pMenu.GetComponent<MenuController>().callingPlayer = this;
		pMenu.transform.SetParent(mainCanvas.transform, false);
	}

	void PauseForPortraits() {

	}

	void PausePlayers(bool state) {
		for (int i = 0; i < allPlayers.Length; i++) {
			// Inactive players are skipped; each active player receives OnPause with the new
			// state.
			if (allPlayers[i].gameObject.activeSelf) {
				allPlayers[i].SendMessage("OnPause", state);
			}
		}
	}
	void PauseTimer(bool state) {
		// Looked up at call time; if no such component exists, nothing is sent.
		Gamemode timerScript = FindObjectOfType<Gamemode> ();
		if (timerScript) {
			timerScript.SendMessage ("OnPause", state);
		}
	}
	void PauseJudgmentBar(bool state) {
		SuddenDeathBehavior judgmentScript = FindObjectOfType<SuddenDeathBehavior> ();
		if (judgmentScript) {
			judgmentScript.SendMessage ("OnPause", state);
		}
	}
}
