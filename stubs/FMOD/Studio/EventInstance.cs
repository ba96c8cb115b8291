// Stand-in for FMOD Studio's EventInstance (audio engine; not the real library): plays nothing, records what is
// asked of it for tests. Events have no length here: an instance is PLAYING from start() until stop() (STOPPED
// before and after), so a one-shot never ends by itself; release() only marks it, as FMOD frees a released
// instance once it has stopped.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public class EventInstance
    {
        Vector3 position;

        // Host side: the record.
        public string Path { get; private set; }
        public bool Started { get; private set; }
        public bool Stopped { get; private set; }
        public bool Released { get; private set; }
        public STOP_MODE StopMode { get; private set; }
        public Dictionary<string, float> Parameters { get; } = new Dictionary<string, float>();
        public GameObject AttachedTo { get; private set; }
        // The attached object's position while it lives, else the last position set.
        public Vector3 Position
        {
            get
            {
                if (AttachedTo != null) position = AttachedTo.transform.position;
                return position;
            }
        }

        internal EventInstance(string path) { Path = path; }

        internal void Attach(GameObject go)
        {
            AttachedTo = go;
            position = go.transform.position;
        }

        public RESULT start()
        {
            Started = true;
            Stopped = false;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            Stopped = true;
            StopMode = mode;
            return RESULT.OK;
        }

        public RESULT release()
        {
            Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = Started && !Stopped ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT setParameterValue(string name, float value)
        {
            Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            position = new Vector3(attributes.position.x, attributes.position.y, attributes.position.z);
            return RESULT.OK;
        }
    }
}
