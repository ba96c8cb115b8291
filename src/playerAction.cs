/*
 * Player movement actions, from walking and jumping through to wall sliding.
 */
namespace ELDATO
{
    public enum playerAction { walk, jump, specJump, chargeSpecJump, dash, airdash, wallSlide }
}
