using UnityEngine;

/// <summary>
/// Body and head sprites of a turret that shows a fighter's body, e.g. the shadow clone replaying
/// its owner's frames.
/// </summary>
public class TurretBodyScript : MonoBehaviour {

    public tk2dSprite HeadSprite;
    public tk2dSprite BodySprite;

    public void UpdateHeadSprite(tk2dSpriteCollectionData _collection, int _spriteId)
    {
        HeadSprite.SetSprite(_collection, _spriteId);
    }

    public void UpdateBodySprite(tk2dSpriteCollectionData _collection, int _spriteId)
    {
        BodySprite.SetSprite(_collection, _spriteId);
    }
}
