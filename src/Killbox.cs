using UnityEngine;

/// <summary>
/// On each fighter. A fighter whose height leaves every stage's StageYBounds (falling off the
/// bottom or launched over the top) is knocked out: its cleanup runs, its object goes inactive
/// (which is how Gamemode counts it out), and outside the sandbox Gamemode scores the death. In
/// Stock mode a fighter with stocks left is brought back by Gamemode after its spawn delay;
/// OnEnable then puts it back on its spawn point with the fall undone.
/// </summary>
public class Killbox : MonoBehaviour
{
    public LevelData LevelBounds;

    bool knockedOut;

    void LateUpdate()
    {
        if (LevelBounds == null || InBounds(transform.position.y))
            return;

        KnockOut();
    }

    bool InBounds(float y)
    {
        foreach (LevelData.Stage stage in LevelBounds.Stages)
        {
            if (y >= stage.StageYBounds.x && y <= stage.StageYBounds.y)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The object goes inactive before PlayerDeath, because PlayerDeath rebuilds the camera list
    /// from the fighters that are still active.
    /// </summary>
    void KnockOut()
    {
        KOpController pc = GetComponent<KOpController>();
        Gamemode gamemode = LevelBounds.GetComponent<Gamemode>();
        knockedOut = true;

        if (pc.TKFM_vo)
            pc.TKFM_vo.playVO(ELDATO.voCharLine.death);

        SendMessage("DeathCleanup");
        gameObject.SetActive(false);
        if (!gamemode.sandbox)
            gamemode.PlayerDeath(pc.playerIndex);

        // The respawn runs on Gamemode, since coroutines on this inactive object would not run.
        if (gamemode.SelectedGamemode == Gamemodes.Stock && FindObjectOfType<GlobalData>().Players[pc.playerIndex].Stocks > 0)
            gamemode.StartCoroutine("RespawPlayerCoroutine", pc.playerIndex);
        else if (pc.TKFM_vo)
            pc.TKFM_vo.playAnnouncerKill();
    }

    /// <summary>
    /// Only a respawn after a knockout resets the fighter. It undoes what the fall and
    /// DeathCleanup left behind: the coroutines that would have lifted the freeze or brought the
    /// collider back stopped when the object went inactive.
    /// </summary>
    void OnEnable()
    {
        if (!knockedOut)
            return;
        knockedOut = false;

        KOpController pc = GetComponent<KOpController>();
        transform.position = LevelBounds.SpawnLocations[pc.playerIndex].position;

        pc.dead = false;
        pc.controls_frozen = false;
        pc.controls_frozen_perm = false;
        pc.damage = 0;
        pc.gravity = pc.gravityDefault;

        CharacterController2D1 controller = GetComponent<CharacterController2D1>();
        controller.velocity = Vector3.zero;
        controller.platformMask = 7;
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<SpecialMove>().enabled = true;
    }
}
