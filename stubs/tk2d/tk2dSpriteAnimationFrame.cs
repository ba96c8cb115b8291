// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame (animation library; not the real library).
[System.Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent;
}
