/// <summary>
/// Fighter body states; each plays the body clip "Body_" plus its name.
/// </summary>
public enum BodyAnimState { Idle, Move, Jump, Fall, Land, WallSlide, Slide, Crouch, Stun, Attack, Dead, Ult }
