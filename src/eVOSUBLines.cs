namespace ELDATO
{
    // (int) indexes audio_playerVOSUBS.database.
    public enum eVOSUBLines { spawn, special, taunt, victory, ultReady, pickup, death }
}
