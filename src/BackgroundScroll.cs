/*
 * Moves a sprite by scrollVec units per second and snaps it back to its Awake position every
 * switchTime seconds; e.g. scrollVec (1,0) and switchTime 4 slide it about 4 units right before it
 * jumps back.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

[RequireComponent( typeof(SpriteRenderer) )]
public class BackgroundScroll : MonoBehaviour {
  [SerializeField] private Vector2 scrollVec;  
  float timer = 0.0f;
  [SerializeField] private float switchTime;
  SpriteRenderer rend;
  Vector3 origin = Vector3.zero;
  
    // Use this for initialization
    void Awake() {
		origin = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer >= switchTime)
        {
            transform.position = origin;
            timer = 0.0f;
        }
        else
        {
		    transform.position = transform.position + (Vector3)scrollVec * Time.deltaTime;
        }
	}
}
