/*
 * Replays its owner's movement, arm aim and body and head sprites about 30 frames late, so the
 * clone retraces the path the owner took. Start sizes four parallel arrays to recordedFrames. Each
 * Update advances one slot of a ring buffer: on the first pass it records the owner's state into
 * the empty slot. Once that slot comes round again, it applies the stored step and pose, then
 * overwrites the slot with the current state. The clone lives only while its weapon exists and its
 * owner is alive.
 */
using UnityEngine;

public class MitarixShadowClone : MonoBehaviour {

	// Use this for initialization
	void Start () {
        animCon = user.gameObject.transform.GetComponentInChildren<CharacterAnimControllerV2>();
        pIndicator.SetUser(user);
        // All four buffers share recordedFrames as their length and are indexed together by
        // currArrayPosition.
        ninjaBodySpriteID = new int[recordedFrames];
        ninjaHeadSpriteID = new int[recordedFrames];
        recordedPositions = new Vector3[recordedFrames];
        recordedAims = new Quaternion[recordedFrames];
        // Kept so the flip in Update can negate only the y scale without compounding it frame
        // after frame.
        OGArmScale = arm.transform.localScale;
	}

    [SerializeField]
    private int[] ninjaBodySpriteID;
    private int[] ninjaHeadSpriteID;

    public TurretWeapon wep;
    public KOpController user;
    public CharacterAnimControllerV2 animCon;
    public tk2dSprite ninjaBodySprite, ninjaHeadSprite;
    [SerializeField]
    private TurretBodyScript bodyScript;
    public float life = 8f;
    public Transform arm;

    public PlayerIndicators pIndicator;

    int currArrayPosition = 0;
    int recordedFrames = 30;
    Vector3[] recordedPositions;
    Quaternion[] recordedAims;

    Vector3 OGArmScale;
	void Update () {

        if (Time.timeScale == 0) return;

        if (!wep)
        {
            Destroy(this.gameObject);
        }

        if (!user)
            return;

        if (user.dead)
        {
            if (wep) wep.StartSelfDestruct();

            Destroy(this.gameObject);
        }


        // Wraps the ring index; with 30 frames, slot 29 is followed by slot 0.
        if (currArrayPosition == recordedFrames) currArrayPosition = 0;

        // A slot counts as unfilled while its position equals Vector3.zero, which is what the
        // freshly allocated arrays hold after Start.
        if (recordedPositions[currArrayPosition] == Vector3.zero)
        {
            recordedPositions[currArrayPosition] = user.transform.position;
            ninjaBodySpriteID[currArrayPosition] = animCon.BodySprite.spriteId;
            ninjaHeadSpriteID[currArrayPosition] = animCon.HeadSprite.spriteId;
            recordedAims[currArrayPosition] = user.GetArm().transform.rotation;
        }
        else
        {
            int positionForward = currArrayPosition + 1;
            if (positionForward >= recordedFrames) positionForward = 0;

            // The next slot was recorded one frame after this one, so diff is the owner's
            // per-frame step from about 30 frames ago; for example (2,0,0) here and (2.5,0,0) next
            // moves the clone +0.5 on x.
            Vector3 diff = recordedPositions[positionForward] - recordedPositions[currArrayPosition];

            transform.position += diff;
            if (wep) wep.manualAim = recordedAims[currArrayPosition];

            arm.rotation = recordedAims[currArrayPosition];
            // A recorded aim to the left (x < 0, as the owner tests it) flips the arm and weapon.
            if (arm.right.x < 0)
            {
                arm.transform.localScale = new Vector3(OGArmScale.x, -OGArmScale.y);
                if (wep) wep.transform.localScale = new Vector3(OGArmScale.x, -OGArmScale.y);
            }
            else
            {
                arm.transform.localScale = new Vector3(OGArmScale.x, OGArmScale.y);
                if (wep) wep.transform.localScale = new Vector3(OGArmScale.x, OGArmScale.y);
            }


            bodyScript.UpdateHeadSprite(ninjaHeadSprite.Collection, ninjaHeadSpriteID[currArrayPosition]);
            bodyScript.UpdateBodySprite(ninjaBodySprite.Collection, ninjaBodySpriteID[currArrayPosition]);

            // Overwriting only after replay keeps this slot 30 frames behind the owner for its
            // next use.
            recordedAims[currArrayPosition] = user.GetArm().transform.rotation;
            recordedPositions[currArrayPosition] = user.transform.position;
            ninjaBodySpriteID[currArrayPosition] = animCon.BodySprite.spriteId;
            ninjaHeadSpriteID[currArrayPosition] = animCon.HeadSprite.spriteId;
        }
        currArrayPosition++;
    }
}
