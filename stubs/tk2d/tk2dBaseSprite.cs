// Stand-in for 2D Toolkit's tk2dBaseSprite (sprite library; not the real library): keeps state, draws nothing.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;
    [SerializeField] int _sortingOrder;

    public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
    public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

    public void SetSprite(int newSpriteId) { _spriteId = newSpriteId; }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        _spriteId = newSpriteId;
    }

    public bool SetSprite(string spriteName)
    {
        // With no collection set, this stub treats the name as not found and logs the error, where
        // 2D Toolkit looks the name up in the collection directly.
        int id = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
        if (id != -1) SetSprite(id);
        else Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
        return id != -1;
    }
}
