/*
 * Moves the sudden-death bar down at speed units per second and destroys it once it is below yEnd,
 * which Gamemode.Judgment sets. Every BlockBehavior it touches becomes a bomb using
 * bombCollection. OnPause stops it by setting speed to 0 and sets 1.5 again on unpause.
 */
using UnityEngine;

public class SuddenDeathBehavior : MonoBehaviour
{

    [SerializeField]
    private float speed = 1.5f;

    public float yEnd;

    public tk2dSpriteCollection bombCollection;

    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.position -= new Vector3(0, speed * Time.deltaTime);

        if (transform.position.y < yEnd)
            Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.GetComponent<BlockBehavior>())
        {
            col.transform.GetComponent<BlockBehavior>().ChangeBlockType(BlockType.Bomb, bombCollection);
        }

        if (col.transform.GetComponent<KOpController>())
        {
        }
    }

    private void OnPause(bool state)
    {
        if (state)
            speed = 0;
        else
            speed = 1.5f;
    }
}
