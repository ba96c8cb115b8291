/// <summary>
/// Seven block kinds, Brick to Permanent, numbered from zero in order.
/// </summary>
public enum BlockType { Brick, Collapse, Bomb, Crate, Card, Random, Permanent }
