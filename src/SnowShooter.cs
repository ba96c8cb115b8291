/*
 * Drives an array of RangedWeapons as a timed downward barrage. Once FireRate seconds have passed,
 * it plays the ability sound once and then, every frame, asks each child weapon to fire straight
 * down with a small random sideways tilt. The children's own busy and ammo checks decide which of
 * these calls actually fire. Timer is the object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnowShooter : MonoBehaviour {

    public GameObject User;
    public RangedWeapon[] ChildWeaponArray;
    public float FireRate;
    public float Timer;
    /// <summary>
    /// Never reset, so once it reaches FireRate it stays past it.
    /// </summary>
    private float InternalTimer;

    bool audioActive = false;

    private void Awake() {
        StartCoroutine(SetUser());
    }

    // Update is called once per frame
    private void Update () {

        InternalTimer += Time.deltaTime;
        Timer -= Time.deltaTime;

        if (InternalTimer >= FireRate)
        {
            if(!audioActive)
            {
                FMOD.Studio.EventInstance SnowAbilityIns = FMODUnity.RuntimeManager.CreateInstance("event:/sfx/weapons/weapon_magicalGirl_ult");
                SnowAbilityIns.start();
                SnowAbilityIns.release();
                audioActive = true;
            }

            foreach (RangedWeapon R in ChildWeaponArray)
            {
                float RandomXOffsetValue = Random.Range(-0.2f, 0.2f);

                // The x component falls in [-0.2, 0.2] and y is -1, so every child aims downward.
                R.Attack(new Vector3(RandomXOffsetValue, -1, 0));
            }
        }
        if (Timer <= 0) {
            Destroy(this.gameObject);
        }

    }

    private IEnumerator SetUser()
    {
        // The owner is assigned to the children after waiting one fixed update.
        yield return new WaitForFixedUpdate();

        foreach (RangedWeapon R in ChildWeaponArray)
        {
            R.user = User;
        }
    }
}
