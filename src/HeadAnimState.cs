/// <summary>
/// Head animation states: idle, moving, jumping, falling, stunned, or other.
/// </summary>
public enum HeadAnimState { Idle, Move, Jump, Fall, Stun, Other }
