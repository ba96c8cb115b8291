/*
 * Acts as a respawning weapon pickup. A player in the trigger with pickup pressed is sent
 * EquipWeapon with the selected prefab, and the pickup is hidden. Update then counts up to
 * fRefreshRate, shows the pickup again with a new random prefab and its sprite, and spends one
 * use. SelectGunImage runs after each change of WeaponSelector, so the sprite shown matches the
 * prefab that will be given.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour
{
    public GameObject[] pickups;        //all possible pickups
    public bool bTaken;                 //is it taken
    public float fRefreshRate;          //regeneration rate

    public int WeaponSelector;
    private float fTimer;               //another timer
    /// <summary>
    /// Spent on each refresh, and the object is destroyed when this reaches zero: 2 allows two
    /// refreshes, while -1 only goes lower and never reaches zero.
    /// </summary>
    public int iNumberOfUses = -1;
    // Use this for initialization
    void Start()
    {
        // A value of 1 means pick a random index; any other value is used as the index as set.
        if (WeaponSelector == 1)
        {
            WeaponSelector = Random.Range(0, pickups.Length);
        }

        SelectGunImage();
    }

    void Update()
    {
        if (bTaken)
        {
            // fTimer only advances while taken and is reset on refresh, so each respawn waits
            // fRefreshRate seconds after pickup.
            if (fTimer >= fRefreshRate)
            {
                bTaken = false;
                fTimer = 0.0f;
                GetComponent<MeshRenderer>().enabled = true;
                WeaponSelector = Random.Range(0, pickups.Length);
                SelectGunImage();
                iNumberOfUses--;
                if (iNumberOfUses == 0)
                {
                    Destroy(gameObject);
                }

            }
            else
            {
                fTimer += Time.deltaTime;
            }
        }
    }

    //checks which player collides, givesthem attack basic.

    private GameObject prompt;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<KOpController>() != null && !bTaken && col.GetComponent<KOpController>().pickupPressed)
        {
            col.gameObject.SendMessage("EquipWeapon", pickups[WeaponSelector]);
            bTaken = true;
            GetComponent<MeshRenderer>().enabled = false;

            if (col.GetComponent<audio_playerAudioManager>() != null)
            {
                col.GetComponent<audio_playerAudioManager>().playPickup(ELDATO.playerPickups.wep);
            }
            //VO
            col.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.pickup_gun, 0);

            if (prompt)
            {
                prompt.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same pickup logic as on entry, so a player already standing inside can take it by pressing
    /// pickup later.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.GetComponent<KOpController>() != null && !bTaken && col.GetComponent<KOpController>().pickupPressed)
        {
            col.gameObject.SendMessage("EquipWeapon", pickups[WeaponSelector]);
            bTaken = true;
            GetComponent<MeshRenderer>().enabled = false;

            if (col.GetComponent<audio_playerAudioManager>() != null)
            {
                col.GetComponent<audio_playerAudioManager>().playPickup(ELDATO.playerPickups.wep);
            }
            //VO
            col.GetComponent<audio_playerVOManager>().playVO(ELDATO.voCharLine.pickup_gun, 0);

            if (prompt)
            {
                prompt.SetActive(false);
            }
        }
    }

    void SelectGunImage()
    {
        GetComponent<tk2dBaseSprite>().SetSprite(pickups[WeaponSelector].GetComponent<tk2dBaseSprite>().spriteId);
    }
}
