/// <summary>
/// Three match modes, Round, Stock and Timed, numbered from zero in order.
/// </summary>
public enum Gamemodes { Round, Stock, Timed }
