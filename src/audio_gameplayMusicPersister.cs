/*
 * Keeps one music object alive across scene loads: the first to run Start stays, later copies
 * destroy themselves, and the survivor enables its FMOD event emitter if one is attached.
 */
using UnityEngine;

public class audio_gameplayMusicPersister : MonoBehaviour
{
    public static audio_gameplayMusicPersister inst_staticPersister;


    void Start()
    {

		if (inst_staticPersister != null && inst_staticPersister != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            inst_staticPersister = this;
        }

        DontDestroyOnLoad(this.gameObject);
        FMODUnity.StudioEventEmitter musicClass = GetComponent<FMODUnity.StudioEventEmitter>();

        if (musicClass)
        {
            musicClass.enabled = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
