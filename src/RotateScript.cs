/*
 * Spins the object about Z at RotateSpeed degrees per second once isRotating is set, which Start
 * does when RotateOnStart is on. If RandomizeRotateSpeed is on, Start first draws the speed from
 * the min–max range.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour {

    [SerializeField]
    private float RotateSpeed = 1000;
    [SerializeField]
    private bool RotateOnStart;

    [SerializeField]
    private bool RandomizeRotateSpeed;
    [SerializeField]
    private float RanRotateSpeed_Min;
    [SerializeField]
    private float RanRotateSpeed_Max;

    private bool isRotating;

    void Start () {
		if(RandomizeRotateSpeed) {
            RotateSpeed = Random.Range(RanRotateSpeed_Min, RanRotateSpeed_Max);
        }
        if(RotateOnStart) {
            isRotating = true;
        }
    }
	
	void Update () {
        if(isRotating) {
            gameObject.transform.Rotate(new Vector3(0, 0, 1 * RotateSpeed) * Time.deltaTime);
        }
	}
}
