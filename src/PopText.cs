/*
 * Floating text popup that follows a locked object and shows an ammo count, a weapon name or a
 * level-up notice, then blinks and destroys itself. Update places it at the locked object's local
 * position plus two offsets that coroutines write: LerpOffset raises it once after Start, and
 * Shake jitters it after each ammo update. The life field is the shared clock: Update drains it,
 * starts Blink below 0.5 and destroys the object below 0. Each setter pushes life back to 1.5, and
 * Blink watches for that to cancel itself. Once a weapon or upgrade message is shown, later ammo
 * updates are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopText : MonoBehaviour {

    private GameObject lockedObj; //the object this gui element is locked to, usually the player gun
    [SerializeField]
    tk2dTextMesh textmesh;
    Vector3 offset;
    /// <summary>
    /// Jitter added on top of offset; Shake rewrites it each fixed step and zeroes it when done.
    /// </summary>
    Vector3 randomShake = Vector3.zero;
    [HideInInspector]
    public bool blinkActive = false;
    /// <summary>
    /// Picks the colour Blink restores: above zero gives white, zero or less gives red.
    /// </summary>
    int recordedAmmo = 0;
    /// <summary>
    /// Seconds left before destruction; each setter resets it to 1.5.
    /// </summary>
    public float life = 1.0f;
    /// <summary>
    /// Latches set by SetTextUpgrade and SetTextWeapon; nothing here clears them, so they hold for
    /// the rest of this popup's life.
    /// </summary>
    bool upgrade = false;
    bool wepChange = false;

    private static Dictionary<string, int> nu = new Dictionary<string, int>(); 

	// Use this for initialization
	void Start () {
        textmesh = GetComponent<tk2dTextMesh>();
        offset = new Vector3(0, 0);
        StartCoroutine(LerpOffset(0.15f));
	}
	
	// Update is called once per frame
	void Update () {
        if (lockedObj)
        {
            // Copies the locked object's localPosition, not its world position, then adds the rise
            // and shake offsets.
            transform.localPosition = lockedObj.transform.localPosition + offset + randomShake;
        }

        life -= Time.deltaTime;

        // Starts the fade warning once under half a second remains; blinkActive stops a new
        // coroutine from starting every frame.
        if (life < 0.5f && !blinkActive)
        {
            StartCoroutine(Blink(0.5f));
        }

        if (life < 0)
        {
            Destroy(gameObject);
        }
	}

    public void SetTextAmmo(int ammo)
    {
        // A weapon or upgrade message takes priority, and ammo updates are dropped from then on.
        if (upgrade || wepChange)
        {
            return;
        }
        //something bad would happen if textmesh wasn't there
        if (!textmesh)
        {
            return;
        }

        // With ammo 0 the text is first "0", then it is replaced by "EMPTY!" in red below;
        // recordedAmmo 0 also makes Blink restore red.
        textmesh.text = ammo.ToString();
        recordedAmmo = ammo;
        StartCoroutine(Shake(0.25f));
        // Raising life above 0.5 also makes a running Blink stop and restore the colour.
        life = 1.5f;

        if (ammo == 0)
        {
            textmesh.color = Color.red;
            textmesh.text = "EMPTY!";
        }
        else
        {
            textmesh.color = Color.white;
        }
    }
    public void SetTextWeapon(string weapon)
    {
        if (upgrade)
        {
            return;
        }
        //something bad would happen if textmesh wasn't there
        if (!textmesh)
        {
            return;
        }
        
        life = 1.5f;
        wepChange = true;

        // substring with old mod and version append
        string weaponName = weapon.Substring(4, (weapon.Length - 7) - 4);

        if (weaponName.ToLower() == "dynomite")
        {
            weaponName = "Dynamite";
        }
        else if (weaponName.ToLower() == "bouncegun")
        {
            weaponName = "Bounce Gun";
        }
        else if (weaponName.ToLower() == "saito" || weaponName.ToLower() == "saito_02" || weaponName.ToLower() == "saito_03" ||
            weaponName.ToLower() == "athlete" || weaponName.ToLower() == "athlete_02" || weaponName.ToLower() == "athlete_03" || weaponName.ToLower() == "athlete_04" ||
            weaponName.ToLower() == "cardgames" || weaponName.ToLower() == "cardgames_02" || weaponName.ToLower() == "cardgames_03" ||
            weaponName.ToLower() == "cardnew" || weaponName.ToLower() == "cardnew_02" || weaponName.ToLower() == "cardnew_03" ||
            weaponName.ToLower() == "fencergal" || weaponName.ToLower() == "fencergal_02" || weaponName.ToLower() == "fencergal_03" ||
            weaponName.ToLower() == "magicalgirl" || weaponName.ToLower() == "magicalgirl_02" || weaponName.ToLower() == "magicalgirl_03" ||
            weaponName.ToLower() == "ninja" || weaponName.ToLower() == "ninja_02" || weaponName.ToLower() == "ninja_03" ||
            weaponName.ToLower() == "robot" || weaponName.ToLower() == "robot_02" || weaponName.ToLower() == "robot_03" || weaponName.ToLower() == "robot_04" ||
            weaponName.ToLower() == "psywarrior" || weaponName.ToLower() == "psywarrior_02" || weaponName.ToLower() == "psywarrior_03" || weaponName.ToLower() == "psywarrior_04" ||
            weaponName.ToLower() == "spacelad" || weaponName.ToLower() == "spacelad_02" || weaponName.ToLower() == "spacelad_03")
        {
            // Names in this list show as blank text instead of the trimmed name; ToLower makes the
            // match case-insensitive.
            weaponName = string.Empty;
        }

        textmesh.text = weaponName;
        textmesh.color = Color.white;
        // Set above zero so Blink restores white rather than red for a weapon label.
        recordedAmmo = 1;

    }
    public void SetTextUpgrade()
    {
        //something bad would happen if textmesh wasn't there
        if (!textmesh)
        {
            return;
        }

        life = 1.5f;
        // From here on SetTextAmmo and SetTextWeapon both return early.
        upgrade = true;
        textmesh.text = "Level Up!";
        textmesh.color = Color.yellow;
    }
    
    public void SetParent(GameObject go)
    {
        lockedObj = go;
    }

    IEnumerator Shake(float time)
    {
        float elapsedTime = 0f;
        float shakeAmount = 0.03f;

        while (elapsedTime < time)
        {
            // Steps by the fixed timestep and waits one fixed update per pass, so 0.25 s at a 0.02
            // s step takes 13 passes.
            elapsedTime += Time.fixedDeltaTime;
            randomShake = Random.insideUnitSphere * shakeAmount;
            yield return new WaitForFixedUpdate();
        }

        // Zeroed so the popup settles back on its lerped offset.
        randomShake = Vector3.zero;
    }

    IEnumerator LerpOffset(float time)
    {
        float elapsedTime = 0f;

        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            // Vector3.Lerp clamps its factor to 1, so the last pass lands exactly 0.65 up even
            // when elapsedTime overshoots.
            offset = Vector3.Lerp(Vector3.zero, new Vector3(0f, 0.65f), elapsedTime / time);
            yield return new WaitForFixedUpdate();
        }
    }

    //blink and turn red to signal that the text is going to be destroyed
    IEnumerator Blink(float time)
    {
        float elapsedTime = 0f;
        // Countdown to the next toggle; every 0.05 s the colour flips between clear and the
        // restore colour.
        float colorSwitch = 0.05f;
        blinkActive = true;

        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            colorSwitch -= Time.deltaTime;

            if (colorSwitch <= 0)
            {
                //if already clear, return to white
                if (textmesh.color == Color.clear)
                {
                    if (recordedAmmo > 0)
                        textmesh.color = Color.white;
                    else
                        textmesh.color = Color.red;
                }
                //otherwise blink to clear
                else
                {
                    textmesh.color = Color.clear;
                }
                colorSwitch = 0.05f;
            }

            //if the life has been reset, don't blink anymore and get out
            if (life > 0.5)
            {
                blinkActive = false;
                break;
            }

            yield return new WaitForFixedUpdate();
        }

        //correct the color if it was stopped in the middle of blinking
        if (life > 0.5f)
        {
            if (recordedAmmo > 0)
                textmesh.color = Color.white;
            else
                textmesh.color = Color.red;
        }
        else
        {
            textmesh.color = Color.clear;
        }

    }
}
