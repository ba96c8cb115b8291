namespace ELDATO
{
    // (int) indexes audio_playerVOManager.vo_lines.
    public enum voCharLine { atk, dash, dbJump, death, hurt, hurt_flyoff, jump, landing, pickup_gun, select, spawn, special, taunt, victory, ultReady }
}
