/*
 * Stops and hides the persistent music object while this component is enabled and turns it back on
 * when disabled; Awake finds the object before OnEnable runs.
 */
using UnityEngine;
using FMODUnity;

public class TurnOffMenuMusicWhenAwake : MonoBehaviour {

    public GameObject musicEmitt;

	void Awake () {
        musicEmitt = FindObjectOfType<audioPersistScript>().gameObject;
        musicEmitt.GetComponent<StudioEventEmitter>().Stop();
        musicEmitt.SetActive(false);
	}
    private void OnEnable() {
        musicEmitt.GetComponent<StudioEventEmitter>().Stop();
        musicEmitt.SetActive(false);
    }
    private void OnDisable() {
        musicEmitt.SetActive(true);
    }
}
