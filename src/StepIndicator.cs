using UnityEngine;

/// <summary>
/// Marker that follows its owner and shows how many special-move charges are left: StepSprites
/// holds one sprite id per charge count, from none up to full.
/// </summary>
public class StepIndicator : MonoBehaviour {

    public int[] StepSprites;

    GameObject owner;
    SpecialMovement ownerSpecial;

    void SetOwner(GameObject _owner)
    {
        owner = _owner;
        ownerSpecial = _owner.GetComponent<SpecialMovement>();
    }

    void LateUpdate()
    {
        if (owner)
        {
            transform.position = owner.transform.position;
        }
    }

    public void ResetSprite()
    {
        GetComponent<tk2dSprite>().SetSprite(StepSprites[StepSprites.Length - 1]);
    }

    public void UpdateSprite()
    {
        GetComponent<tk2dSprite>().SetSprite(StepSprites[Mathf.Min(ownerSpecial.specialMoveCharge, StepSprites.Length - 1)]);
    }
}
