// Stand-in for FMOD Studio's VCA (audio engine; not the real library): keeps its volume.
namespace FMOD.Studio
{
    public class VCA
    {
        float volume = 1f;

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
    }
}
