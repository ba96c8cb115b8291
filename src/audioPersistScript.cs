/*
 * Keeps a single copy of its object across scene loads: the first copy to run Start stays, later
 * copies destroy themselves, and the surviving copy enables the FMOD event emitter on its object.
 */
using UnityEngine;

public class audioPersistScript : MonoBehaviour {

    static audioPersistScript instance = null;
    private FMODUnity.StudioEventEmitter inst_fmod;

    void Start()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this.gameObject);
      inst_fmod = GetComponent<FMODUnity.StudioEventEmitter>();
        inst_fmod.enabled = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
