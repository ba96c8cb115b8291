// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (sprite library; not the real library).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i].name == name) return i;
        return defaultValue;
    }
}
