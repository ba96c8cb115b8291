/*
 * Shows the match clock from the Gamemode on the LevelData object, or a solo label in sandbox, and
 * tints the digits toward red in the last ten seconds.
 */
using UnityEngine;

public class TimerHUD : MonoBehaviour {

    GameObject gm;
    tk2dTextMesh timeText;
    string str;
    Color closeRed = new Color(0.9f, 0f, 0f, 1f);

	// Use this for initialization
	void Start () {
        gm = GameObject.Find("LevelData");
        timeText = GetComponent<tk2dTextMesh>();
        // With no timed mode the object turns itself off, so Update never runs.
        if(!gm.GetComponent<Gamemode>().timeActive) {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if(gm) {
            if(gm.GetComponent<Gamemode>().sandbox) {
                timeText.text = ("Solo \n Mode");
                timeText.scale = new Vector3(0.7f, 0.7f);
            }
            else {
                if(gm.GetComponent<Gamemode>().timeRemaining > 0) {
                    str = gm.GetComponent<Gamemode>().timeRemaining.ToString();
                    if(gm.GetComponent<Gamemode>().timeRemaining < 10) {
                        // Keeps three characters, so a time printed as 7.4563 shows as 7.4; the
                        // tint is then (10 - 7.4563) / 10, about a quarter of the way to red.
                        str = str.Substring(0, Mathf.Min(3, str.Length));
                        timeText.color = Color.Lerp(Color.white, closeRed, (10 - gm.GetComponent<Gamemode>().timeRemaining) / 10);
                    }
                    else if(str.Length < 4) {
                        str = str.Substring(0, str.Length);
                    }
                    else {
                        str = str.Substring(0, 4);
                    }
                    timeText.text = str;
                }
                else {
                    timeText.text = "!!!";
                }
            }
        }
	}
}
