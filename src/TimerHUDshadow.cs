/*
 * Writes the same clock text as TimerHUD to a second text mesh but never changes its colour, so
 * this copy keeps whatever colour is set on its mesh.
 */
using UnityEngine;

public class TimerHUDshadow : MonoBehaviour {

    GameObject gm;
    tk2dTextMesh timeText;
    string str;
    Color closeRed = new Color(0.9f, 0f, 0f, 1f);

    // Use this for initialization
    void Start() {
        gm = GameObject.Find("LevelData");
        timeText = GetComponent<tk2dTextMesh>();
        if (!gm.GetComponent<Gamemode>().timeActive) {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
        if (gm) {
            if (gm.GetComponent<Gamemode>().sandbox) {
                timeText.text = ("Solo \n Mode");
                timeText.scale = new Vector3(0.7f, 0.7f);
            }
            else {
                if (gm.GetComponent<Gamemode>().timeRemaining > 0) {
                    // Under ten seconds it keeps three characters, so 7.4563 becomes 7.4; at ten
                    // or more it keeps four, so 45.678 becomes 45.6 while 12 stays 12.
                    str = gm.GetComponent<Gamemode>().timeRemaining.ToString();
                    if (gm.GetComponent<Gamemode>().timeRemaining < 10) {
                        str = str.Substring(0, Mathf.Min(3, str.Length));
                    }
                    else if (str.Length < 4) {
                        str = str.Substring(0, str.Length);
                    }
                    else {
                        str = str.Substring(0, 4);
                    }
                    timeText.text = str;
                }
                else {
                    // Zero or less shows !!! in place of digits.
                    timeText.text = "!!!";
                }
            }
        }
    }
}
