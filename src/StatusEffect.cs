/// <summary>
/// Status effects on a fighter; Frozen is the only one besides None.
/// </summary>
public enum StatusEffect { None, Frozen }
