// Stand-in for FMOD Studio's Bus (audio engine; not the real library): keeps its volume. Which events a bus
// carries is mixer data this stand-in does not have, so stopAllEvents is only recorded.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public class Bus
    {
        float volume = 1f;

        // Host side: the mode of each stopAllEvents call, in order.
        public List<STOP_MODE> StopAllEventsCalls { get; } = new List<STOP_MODE>();

        public RESULT setVolume(float volume)
        {
            this.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = this.volume;
            return RESULT.OK;
        }

        public RESULT stopAllEvents(STOP_MODE mode)
        {
            StopAllEventsCalls.Add(mode);
            return RESULT.OK;
        }
    }
}
