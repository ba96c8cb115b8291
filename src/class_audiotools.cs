/*
 * Base class whose createInstance builds an FMOD event instance from an event path.
 */
using UnityEngine;

public class class_audiotools : MonoBehaviour
{
    //sets fmod event

    public FMOD.Studio.EventInstance createInstance(string _fmodEvent)
    {
        return FMODUnity.RuntimeManager.CreateInstance(_fmodEvent);
    }
}
