// Stand-in for FMOD's Unity StudioEventEmitter (audio engine; not the real library): plays its Event through
// RuntimeManager, attached to its GameObject, on the PlayEvent it is set to (its start, or each time it is
// enabled), and stops it on StopEvent.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy, ObjectEnable }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;

        [System.NonSerialized] EventInstance instance;

        void Start() { HandleGameEvent(EmitterGameEvent.ObjectStart); }
        void OnEnable() { HandleGameEvent(EmitterGameEvent.ObjectEnable); }
        void OnDestroy() { HandleGameEvent(EmitterGameEvent.ObjectDestroy); }

        void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent) Play();
            if (StopEvent == gameEvent) Stop();
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(Event)) return;
            if (instance == null)
            {
                instance = RuntimeManager.CreateInstance(Event);
                RuntimeManager.AttachInstanceToGameObject(instance, transform, GetComponent<Rigidbody2D>());
            }
            instance.start();
        }

        public void Stop()
        {
            if (instance == null) return;
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
            instance = null;
        }

        public bool IsPlaying()
        {
            if (instance == null) return false;
            PLAYBACK_STATE state;
            instance.getPlaybackState(out state);
            return state != PLAYBACK_STATE.STOPPED;
        }    }
}
