using UnityEngine;

public class XPPickupHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Any KOpController entering this trigger starts the parent crystal moving toward it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<KOpController>() != null)
        {
            GetComponentInParent<XPPickup>().SetTarget(col);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
