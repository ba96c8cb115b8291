using UnityEngine;

/// <summary>
/// The glitch ultimate's charge. It rides on its user while the user glitches for Timer seconds,
/// then goes off: every other fighter within Radius is knocked away from it, every block within
/// Radius takes Damage, and the user's ultimate ends. Setting Timer to zero sets it off at once.
/// </summary>
public class Detonator : MonoBehaviour {

    public float Timer = 3f;
    [HideInInspector]
    public GameObject _user;

    [SerializeField] float Radius = 1f;
    [SerializeField] float Damage = 10f;
    [SerializeField] float Knockback = 5f;

    void Update()
    {
        Timer -= Time.deltaTime;
        if (Timer <= 0)
        {
            Detonate();
        }
    }

    void Detonate()
    {
        KOpController userController = _user.GetComponent<KOpController>();

        foreach (KOpController target in FindObjectsOfType<KOpController>())
        {
            if (target != userController && Vector3.Distance(target.transform.position, transform.position) <= Radius)
            {
                target.Knockback(Knockback, transform.position, Damage);
                target.SetLastHitIndex(userController.playerIndex);
            }
        }
        foreach (BlockBehavior block in FindObjectsOfType<BlockBehavior>())
        {
            if (Vector3.Distance(block.transform.position, transform.position) <= Radius)
            {
                block.SendMessage("OnTakeDamage", new DamagePacket(_user, gameObject, Damage, Knockback));
            }
        }

        userController.amUlting = false;
        Destroy(gameObject);
    }
}
