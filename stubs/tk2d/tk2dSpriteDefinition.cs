// Stand-in for 2D Toolkit's tk2dSpriteDefinition (sprite library; not the real library).
[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;
}
