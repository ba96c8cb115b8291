// Stand-in for 2D Toolkit's tk2dSpriteCollection (sprite library; not the real library).
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
    public tk2dSpriteCollectionData spriteCollection;
}
