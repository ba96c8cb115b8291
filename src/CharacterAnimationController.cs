using UnityEngine;

public class CharacterAnimationController : MonoBehaviour {

	[SerializeField]private tk2dSpriteAnimator HeadAnimator;
	[SerializeField]private tk2dSpriteAnimator BodyAnimator;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void FlipSprite(){
		// Rotating 180 about Y mirrors the children too. A second call restores facing.
		this.gameObject.transform.Rotate (0,180,0);
	}
}
