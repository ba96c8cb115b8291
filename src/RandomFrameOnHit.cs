/*
 * On any 2D collision it calls Play with no clip on the animator fetched in Start; the
 * RequireComponent attributes ensure that animator and the physics parts exist.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(tk2dSpriteAnimator))]
[RequireComponent(typeof(tk2dSprite))]
public class RandomFrameOnHit : MonoBehaviour {

    tk2dSpriteAnimator mySpriteAnimator;
    BoxCollider2D mycollider;
    Rigidbody2D myrigidbody;

   void Start() {
        mySpriteAnimator = gameObject.GetComponent<tk2dSpriteAnimator>();
   }

    void DisplayRandomFrame() {
        mySpriteAnimator.Play();
    }

    void OnCollisionEnter2D() {
        DisplayRandomFrame();
    }

    void Update() {
    }
}
