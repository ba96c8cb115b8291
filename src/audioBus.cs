/*
 * Audio bus names: music, sfx and vo, in the ELDATO namespace.
 */
namespace ELDATO
{
    public enum audioBus { music, sfx, vo }
}
