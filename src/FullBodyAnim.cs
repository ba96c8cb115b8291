/// <summary>
/// Full-body clips "FullBody_" plus name; Intro ends itself when complete.
/// </summary>
public enum FullBodyAnim { Intro, Ultimate, SpecialJump }
