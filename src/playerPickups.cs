/*
 * Kinds of pickup a player can collect: xpCrystal or wep.
 */
namespace ELDATO
{
    public enum playerPickups { xpCrystal, wep }
}
