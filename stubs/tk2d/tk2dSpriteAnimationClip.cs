// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip (animation library; not the real library).
[System.Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once, PingPong, RandomFrame, Single }

    public string name = "Default";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30.0f;
    public WrapMode wrapMode = WrapMode.Loop;
}
