/*
 * Holds a 2D physics body still while the public isGrounded flag is true, zeroing its velocity and
 * spin on each physics step, and prints a message each step otherwise.
 */
using UnityEngine;
using InControl;

public class AimScript : MonoBehaviour
{
    [SerializeField]
    private GameObject WeaponAnchor;



    public GameObject EquippedWeapon;

    private GameObject CurrentWep;

    private enum MovementState
    {
        Idle, MoveRight, MoveLeft, Jumping
    };

    private MovementState curMoveState;
    private Vector2 MovementVector;
    private int playerIndex;
    private XInputDotNetPure.GamePadState prevState;

    public bool isGrounded;


    // Use this for initialization
    void Start()
    {


    }



    void FixedUpdate()
    {
        if (!isGrounded)
        {
            print("HEY");
        }

        else if (isGrounded)
        {
            // Both velocities are cleared on every FixedUpdate, so any force applied while
            // grounded is undone at the next physics step.
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
        }






    }

    // Update is called once per frame
    void Update()
    {






    }


}
