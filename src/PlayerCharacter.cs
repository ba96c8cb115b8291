/// <summary>
/// Character choices for a player slot, from None through Random.
/// </summary>
public enum PlayerCharacter { None, MagicalGirl, Ninja, Mecha, PsyFighter, Sports, Fencergal, Cardgames, CosmicLad, Random }
