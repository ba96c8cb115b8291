using UnityEngine;
using UnityEngine.Networking;
using XInputDotNetPure;
using FMODUnity;

/// <summary>
/// UNet network behaviour that defines no logic in Start or Update.
/// </summary>
public class KONetworkpController : NetworkBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
