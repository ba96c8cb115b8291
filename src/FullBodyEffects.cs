/// <summary>
/// Its one value; PlayFullBodyEffect answers any effect with a brief red flash.
/// </summary>
public enum FullBodyEffects { TakeDamage }
