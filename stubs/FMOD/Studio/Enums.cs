// Stand-in for FMOD Studio's STOP_MODE and PLAYBACK_STATE (audio engine; not the real library).
namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, STOPPED }
}
