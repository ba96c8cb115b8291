using UnityEngine;

public class audio_busCleanse : MonoBehaviour
{
    //stops all gameplay character sounds

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stops every event on the character bus at once, with no fade. The path must match a bus in
    /// the FMOD project.
    /// </summary>
    public void selfDestruct()
    {
        FMODUnity.RuntimeManager.GetBus("bus:/gameplay bus/gameplayCharacterSounds").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    private void OnDestroy()
    {
        selfDestruct();
    }

    void OnSuspend()
    {
        selfDestruct();
    }
}
