/*
 * Drives one player's HUD panel. AssignPlayer binds it to a KOpController, and each Update then
 * compares that controller's damage, shoot state, points, weapon, ammo and death flag against
 * recorded copies, refreshing only what changed. A change in damage switches the portrait to a
 * stun animation and starts a shake coroutine that jitters the children around the rest positions
 * captured in Awake. Points move a light-fill marker, eased by LerpFill, across one to three
 * special bars; a bar glints once the marker reaches it, and the bars pulse in colour while the
 * meter is full. Weapon and ammo changes reuse one PopText attached to the player, and round wins
 * are read from GlobalData into up to three win icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XInputDotNetPure;

[RequireComponent (typeof(tk2dUIItem))]
public class PlayerHUD : MonoBehaviour {

	public PlayerIndex playerID;
	[HideInInspector]
	public int index;	
	/// <summary>
	/// Shared game data; it supplies the portrait palette and the per-player win counts.
	/// </summary>
	GlobalData gd;
	
	int wins;
	
	[SerializeField]
	public KOpController pc;
	private KOpController[] allPlayers;
	tk2dSpriteAnimator PortraitAnimator;
	PortraitScript myPortraitScript;
	string charactertype;
	tk2dSprite playerGunSprite;
	Weapon currWeapon;

	[SerializeField] tk2dSprite uiHeadSprite;
	[SerializeField] tk2dSprite uiGunSprite;

	/// <summary>
	/// Last ammo count shown. Update compares it with the weapon's iAmmo every frame to detect a
	/// change.
	/// </summary>
	int recordedAmmo;
	/// <summary>
	/// Last damage value seen. Any difference from pc.damage triggers the stun portrait and a
	/// shake.
	/// </summary>
	float recordedDamage;

	[SerializeField] tk2dTextMesh upgradeLevelText;
	/// <summary>
	/// Points as of the last meter update; Update reruns the meter only when pc.CurrentPoints
	/// differs from this.
	/// </summary>
	public float recordedPts;
	/// <summary>
	/// Points that fill the meter. AssignPlayer takes it from SpecialMove, and later meter updates
	/// replace it with pc.PointsNeededToUpgrade.
	/// </summary>
	public float ptsToSuper;
	Color lightFillDefault = Color.white;
	/// <summary>
	/// Pulse colour the special bars swing toward while the meter is maxed.
	/// </summary>
	Color lightFillLerp = new Color (41f / 255, 1f, 140f / 255, 1f);
	bool maxed;

	[SerializeField] Transform lightFill;
	/// <summary>
	/// Also used as the index into specialBarPosX of the bar the fill travels to when full.
	/// </summary>
	int fillLevel = 2; //0, 1, or 2 (for three bar division)
	/// <summary>
	/// Latest target position of the fill marker. Shake and glint checks use it rather than the
	/// marker's live position.
	/// </summary>
	Vector3 lightFillOrigin;
	/// <summary>
	/// X position of the empty meter, taken from the fill's starting local position.
	/// </summary>
	float lightFillX;
	/// <summary>
	/// Set when points drop to zero, so the next LerpFill starts from the empty position instead of
	/// wherever the marker currently sits.
	/// </summary>
	bool justReset;

	[SerializeField] public tk2dSprite[] specialBars;
	/// <summary>
	/// Local x of each bar; bar i counts as reached when the fill target's x is at least this
	/// value.
	/// </summary>
	float[] specialBarPosX;
	bool[] specialBarGlint;
	float specialBarPosY;

	Color closeWhite = new Color(1f, 1f, 1f, 0.95f);
	Color transparentWhite = new Color (1f, 1f, 1f, 0f);
	Color percentColor = Color.white;
	[SerializeField] public tk2dSprite bg;
	Color bgColor = Color.white;
	[SerializeField] public tk2dSpriteAnimator v1;
	[SerializeField] public tk2dSpriteAnimator v2;
	[SerializeField] public tk2dSpriteAnimator v3;
	[SerializeField] public tk2dSprite stroke;

	/// <summary>
	/// Parallel to origin: index i of both arrays refers to the same child, in transform order.
	/// </summary>
	Transform[] cTransforms;
	Vector3[] origin;
	/// <summary>
	/// Handle to the running shake, kept so a new hit can stop it before starting another.
	/// </summary>
	Coroutine shake;
	bool transparent;
	/// <summary>
	/// Grows by 5 per second while maxed; through PingPong(…, 1), one white-to-green-to-white cycle
	/// takes 2 / 5 = 0.4 seconds.
	/// </summary>
	float colorLerpCount;

	/// <summary>
	/// The single pop-text instance. It is created on first use and reused afterwards.
	/// </summary>
	PopText pText;
	[SerializeField] PopText PopTextObj;

	RaycastHit2D hit;
	int d_spriteID;

	/// <summary>
	/// Stores the player, adds the character-specific palette-swap component to the portrait sprite
	/// using this player's palette from gd.Players[index], and returns a short code for the
	/// portrait. An unmatched character adds nothing and returns null. myPortraitScript must
	/// already be set.
	/// </summary>
	string SetCharacterType(KOpController player) {
		pc = player;
		if (pc.GetPC() == PlayerCharacter.MagicalGirl) {
			PaletteSwapMagicalGirl script = myPortraitScript.gameObject.AddComponent<PaletteSwapMagicalGirl>();
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "MG";
		}

		else if (pc.GetPC() ==  PlayerCharacter.Ninja) {
			PaletteSwapNinja script = myPortraitScript.gameObject.AddComponent<PaletteSwapNinja>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "N";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.Mecha) {
			PaletteSwapMecha script = myPortraitScript.gameObject.AddComponent<PaletteSwapMecha>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "G";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.Sports) {
			PaletteSwapAthlete script = myPortraitScript.gameObject.AddComponent<PaletteSwapAthlete>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "S";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.Cardgames) {
			PaletteSwapCardGamer script = myPortraitScript.gameObject.AddComponent<PaletteSwapCardGamer>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "C";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.CosmicLad) {
			PaletteSwapCosmoKid script = myPortraitScript.gameObject.AddComponent<PaletteSwapCosmoKid>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "CK";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.Fencergal) {
			PaletteSwapFencer script = myPortraitScript.gameObject.AddComponent<PaletteSwapFencer>();			
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "F";
		}
		
		else if (pc.GetPC() ==  PlayerCharacter.PsyFighter) {
			PaletteSwapPFighter script = myPortraitScript.gameObject.AddComponent<PaletteSwapPFighter>();		
			script.characterSprites = new tk2dSprite[1];
			script.characterSprites[0] = myPortraitScript.GetComponent<tk2dSprite>();
			script.index = gd.Players[index].Palette;
			return "P";
		}

		return null;
	}

	/// <summary>
	/// Binds the HUD to a player. Awake must already have filled specialBarPosX. The fill's rest
	/// position is captured before any meter update can move it. Bars are hidden by threshold: 25
	/// points leaves one bar (fillLevel 0), 40 leaves two (fillLevel 1), and 60 keeps all three
	/// (fillLevel stays 2).
	/// </summary>
	public void AssignPlayer(KOpController player) {
		pc = player;
		playerID = pc.GetPID();
		recordedPts = pc.CurrentPoints;
		ptsToSuper = pc.GetComponent<SpecialMove>().PointsNeededToActivate;

		lightFillOrigin = lightFill.localPosition;
		specialBarPosY = lightFillOrigin.y;
		lightFillX = lightFillOrigin.x;

		if (ptsToSuper <= 25) {
			specialBars[1].gameObject.SetActive(false);
			specialBars[2].gameObject.SetActive(false);
			fillLevel = 0;
		}
		else if (ptsToSuper > 25 && ptsToSuper <= 50) {
			specialBars[2].gameObject.SetActive(false);
			fillLevel = 1;
		}

		// The portrait must be found before SetCharacterType and UpdateHeadSprite, since both use
		// it.
		myPortraitScript = uiHeadSprite.transform.GetComponent<PortraitScript> ();
		charactertype = SetCharacterType (player);
		myPortraitScript.myCharacterType = charactertype;

		// With no weapon held yet, Update picks the weapon up later when one appears.
		if (pc.CurrentWep != null) {
			currWeapon = pc.CurrentWep.GetComponent<Weapon>();
			playerGunSprite = currWeapon.GetComponent<tk2dSprite>();
			UpdateWeapon ();
			UpdateUpgradeMeter ();
		}

		UpdateHeadSprite(BodyAnimState.Idle);


		// The inspector background colour is saved so fading back from transparency can restore
		// it.
		bgColor = bg.color;

		UpdateWins();
	}

	/// <summary>
	/// Records each child's local position as its rest point for shaking. The bar x positions give
	/// the glint and fill math its targets. The player list is gathered once here, so players
	/// created later are not checked for transparency.
	/// </summary>
	void Awake() {
		gd = FindObjectOfType<GlobalData> ();

		cTransforms = new Transform[transform.childCount];
		origin = new Vector3[transform.childCount];
		int i = 0;
		foreach (Transform child in transform) {
			cTransforms[i] = child;
			origin[i] = child.localPosition;
			i++;
		}
		specialBarPosX = new float[specialBars.Length];
		specialBarGlint = new bool[specialBars.Length];
		for (int n = 0; n < specialBars.Length; n++) {
			specialBarPosX[n] = specialBars[n].transform.localPosition.x;
			specialBarGlint[n] = false;
		}
		allPlayers = FindObjectsOfType<KOpController>();
	}

	void Update() {
		if (pc != null) {
			if (pc.damage != recordedDamage) {
				UpdateHeadSprite(BodyAnimState.Stun);
				recordedDamage = pc.damage;

				// Restarting, rather than stacking, keeps two shakes from writing the same
				// transforms.
				if (shake != null) StopCoroutine(shake);
				shake = StartCoroutine(HUDShake(0.26f, pc.damage));
			}
			if (pc.GetShootHeldState()) {
				UpdateHeadSprite(BodyAnimState.Attack);
			}

			//Upgrade meter stuff
			if (recordedPts == 0) {
				// At zero points the fill is snapped back every frame, undoing any displacement
				// left by a shake or an easing.
				lightFill.transform.localPosition = new Vector3(lightFillX, specialBarPosY);
			}
			if (pc.CurrentPoints != recordedPts) {
				UpdateUpgradeMeter();
			}
			//Gun stuff
			if (pc.CurrentWep != null) {
				if (pc.CurrentWep.GetComponent<Weapon>() != currWeapon) {
					currWeapon = pc.CurrentWep.GetComponent<Weapon>();
					playerGunSprite = currWeapon.GetComponent<tk2dSprite>();
					UpdateWeapon();
				}
				if (recordedAmmo != currWeapon.GetComponent<Weapon>().iAmmo) {
					UpdateAmmo();
				}
			}
			if (maxed) {
				colorLerpCount += 5 * Time.deltaTime;
				// Every bar pulses together, whether or not it is active.
				for (int k = 0; k < specialBars.Length; k++) {
					specialBars[k].GetComponent<tk2dSprite>().color = Color.Lerp(lightFillDefault, lightFillLerp, Mathf.PingPong(colorLerpCount, 1));
				}
			}
			else {
				colorLerpCount = 0;
				for (int k = 0; k < specialBars.Length; k++) {
					specialBars[k].GetComponent<tk2dSprite>().color = lightFillDefault;
				}
			}

			//bottom light animation when filled
			for (int i = 0; i < specialBarPosX.Length; i++) {
				// Bars the fill target has reached play the glint. Later bars start from bar 0's
				// current frame so all the glints stay in step, and reached bars get a higher
				// sorting order than empty ones.
				if (lightFillOrigin.x >= specialBarPosX[i]) {
					specialBars[i].GetComponent<tk2dSpriteAnimator>().Play("HUD_UltBarGlint");
					if (i > 0) {
						specialBars[i].GetComponent<tk2dSpriteAnimator>().PlayFromFrame("HUD_UltBarGlint", specialBars[0].GetComponent<tk2dSpriteAnimator>().CurrentFrame);
					}
					else {
						specialBars[i].GetComponent<tk2dSpriteAnimator>().Play("HUD_UltBarGlint");
					}
					specialBars[i].SortingOrder = 12;
					specialBarGlint[i] = true;
				}
				else {
					specialBars[i].GetComponent<tk2dSpriteAnimator>().Play("HUD_UltBarEmpty");
					specialBars[i].SortingOrder = 10;
					specialBarGlint[i] = false;
				}
			}

			if (pc.dead) {
				stroke.SetSprite ("BrushStroke");
				UpdateHeadSprite(BodyAnimState.Dead);
			}
		}

		// Runs even before a player is assigned, because it depends only on player positions.
		UpdateTransparency();
	}

	/// <summary>
	/// Any active player within 0.6 world units of the HUD makes it transparent; the search stops
	/// at the first such player. SetTransparency is called only when the state actually changes,
	/// not every frame.
	/// </summary>
	void UpdateTransparency() {
		//look for a player close to the HUD
		for (int i = 0; i < allPlayers.Length; i++) {
			if (!allPlayers[i].isActiveAndEnabled) continue;

			//if player is close to HUD
			float distance = Vector3.Distance(allPlayers[i].transform.position, transform.position);

			if (distance < 0.6f) {
				if (!transparent) {
					SetTransparency(true);
					transparent = true;
				}
				return;
			}
		}
		if (transparent) {
			SetTransparency(false);
			transparent = false;
		}
	}

	/// <summary>
	/// playerID picks the gd.Players slot (One → 0 … Four → 3). A count of 0–3 shows that many
	/// icons appearing, each switching to its loop through PlayLoopAnimation once it finishes;
	/// other counts leave the icons untouched.
	/// </summary>
	public void UpdateWins() {
		switch (playerID) {
		case PlayerIndex.One:
			wins = gd.Players [0].Wins;
			break;
		case PlayerIndex.Two:
			wins = gd.Players [1].Wins;
			break;
		case PlayerIndex.Three:
			wins = gd.Players [2].Wins;
			break;
		case PlayerIndex.Four:
			wins = gd.Players [3].Wins;
			break;
		}
		
		switch (wins) {
		case 0:
			v1.Play("RoundWin_Hole");
			v2.Play("RoundWin_Hole");
			v3.Play("RoundWin_Hole");
			break;
		case 1:
			v1.Play("RoundWin_Appear");
			v1.AnimationCompleted += PlayLoopAnimation;
			v2.Play("RoundWin_Hole");
			v3.Play("RoundWin_Hole");
			break;
		case 2:
			v1.Play("RoundWin_Appear");
			v1.AnimationCompleted += PlayLoopAnimation;
			v2.Play("RoundWin_Appear");
			v2.AnimationCompleted += PlayLoopAnimation;
			v3.Play("RoundWin_Hole");
			break;
		case 3:
			v1.Play("RoundWin_Appear");
			v1.AnimationCompleted += PlayLoopAnimation;
			v2.Play("RoundWin_Appear");
			v2.AnimationCompleted += PlayLoopAnimation;
			v3.Play("RoundWin_Appear");
			v3.AnimationCompleted += PlayLoopAnimation;
			break;
		}
	}
	
	void UpdateWeapon() {
		// Copies the held gun's sprite onto the HUD gun icon.
		uiGunSprite.SetSprite(playerGunSprite.Collection, playerGunSprite.spriteId);
		UpdateAmmo(true);
	}

	/// <summary>
	/// Hands the current damage to the portrait before starting its PlayPortraitAnim coroutine by
	/// name, so the coroutine runs on the portrait's object.
	/// </summary>
	void UpdateHeadSprite(BodyAnimState newAnimState) {
		myPortraitScript = uiHeadSprite.gameObject.GetComponent<PortraitScript> ();
		myPortraitScript.curDamage = pc.damage;
		myPortraitScript.StartCoroutine("PlayPortraitAnim", newAnimState);
	}

	public void PlayWinHeadSprite() {
		myPortraitScript.PlayWinPortrait ();
	}
	
	void UpdateAmmo(bool firstPickup = false) {
		// An iAmmo of -1 or less is treated as having no count: recordedAmmo is left alone, and
		// only the weapon name pops on pickup.
		if (currWeapon.GetComponent<Weapon> ().iAmmo <= -1) {
			if (firstPickup) {
				SetPopTextWeapon ();
			}
		}
		else {
			recordedAmmo = currWeapon.GetComponent<Weapon> ().iAmmo;

			if (firstPickup) {
				SetPopTextWeapon ();
			} else {
				SetPopTextAmmo();
			}
		}
	}

	/// <summary>
	/// Positions the fill proportionally between lightFillX and the end bar. For example, with
	/// lightFillX 0, an end bar at 3, ptsToSuper 30 and 10 points: 10 / 30 ≈ 0.33, so the fill goes
	/// to x 1. At 30 or more points the meter is maxed and goes to x 3. At zero it snaps back to
	/// the start and marks justReset.
	/// </summary>
	void UpdateUpgradeMeter() {
		if (ptsToSuper != pc.PointsNeededToUpgrade) {
			ptsToSuper = pc.PointsNeededToUpgrade;
		}

		recordedPts = pc.CurrentPoints;

		if ((recordedPts) >= ptsToSuper) {
			maxed = true;
		} else {
			maxed = false;
		}

		if (recordedPts == 0) {
			Vector3 newPos = new Vector3(lightFillX, specialBarPosY);
			lightFill.transform.localPosition = newPos;
			justReset = true;
			lightFillOrigin = newPos;
		} else if (!maxed) {
			// In this branch the points are below ptsToSuper, so for positive points the fraction
			// lies between 0 and 1.
			float ptsOver = (recordedPts % ptsToSuper)/ptsToSuper;
			Vector3 newPos = new Vector3(lightFillX + (ptsOver) * (specialBarPosX[fillLevel] - lightFillX), specialBarPosY);
			StartCoroutine(LerpFill(.15f, newPos));
			// The target is stored immediately, so shakes and glints react before the easing
			// finishes.
			lightFillOrigin = newPos;
		} else {
			Vector3 newPos = new Vector3(specialBarPosX[fillLevel], specialBarPosY);
			StartCoroutine(LerpFill(.15f, newPos));
			lightFillOrigin = newPos;
		}
	}

	void UpdateUpgradeText() {
	}

	/// <summary>
	/// Same restart logic as the damage branch in Update.
	/// </summary>
	void HUDShake() {
		if (shake != null) StopCoroutine(shake);
		shake = StartCoroutine(HUDShake(0.26f, pc.damage));
	}

	void SetTransparency(bool transparency) {
	}
	
	/// <summary>
	/// When pText already exists, the upgrade text is reused and its blinking turned off. Otherwise
	/// a new one is spawned at the player and parented to it.
	/// </summary>
	void SetPopTextUpgrade() {
		if (pText != null) {
			pText.SetTextUpgrade ();
			pText.blinkActive = false;
		} else {
			pText = GameObject.Instantiate(PopTextObj, pc.transform.position, Quaternion.identity);
			pText.SetParent (pc.gameObject);
			pText.SetTextUpgrade ();
		}
	}

	/// <summary>
	/// Same reuse-or-spawn pattern as SetPopTextUpgrade, showing recordedAmmo.
	/// </summary>
	void SetPopTextAmmo() {
		if (pText != null) {
			pText.SetTextAmmo(recordedAmmo);
			pText.blinkActive = false;
		} else {
			pText = GameObject.Instantiate(PopTextObj, pc.transform.position, Quaternion.identity);
			pText.SetParent (pc.gameObject);
			pText.SetTextAmmo(recordedAmmo);
		}
	}

	/// <summary>
	/// Same reuse-or-spawn pattern, showing the held weapon's object name.
	/// </summary>
	void SetPopTextWeapon() {
		if (pText != null) {
			pText.SetTextWeapon(currWeapon.name);
			pText.blinkActive = false;
		} else {
			pText = GameObject.Instantiate(PopTextObj, pc.transform.position, Quaternion.identity);
			pText.SetParent (pc.gameObject);
			pText.SetTextWeapon(currWeapon.name);
		}
	}

	/// <summary>
	/// Shake strength grows with damage: 0.03 + percent × 0.001, so 50 damage gives 0.08 units.
	/// Each fixed step offsets every child by the same random vector until `time` of fixed-step
	/// time has passed, then restores the rest positions. The fill returns to its current target x
	/// at the bar height.
	/// </summary>
	IEnumerator HUDShake(float time, float percent) {
		int i = 0;
		float shakeAmount = 0.03f + percent * 0.001f;
		float elapsedTime = 0;
		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			Vector3 randomShake = Random.insideUnitSphere * shakeAmount;
			// Reset each step so i indexes origin in step with cTransforms.
			i = 0;
			foreach (Transform currTransform in cTransforms) {
				if (currTransform == lightFill) {
					//NOTE: Cannot use origin for the lightFill because it is constantly changing now.
					currTransform.localPosition = lightFillOrigin + randomShake;
				}
				else {
					currTransform.localPosition = origin[i] + randomShake;
				}
				i++;
			}
			yield return new WaitForFixedUpdate ();
		}
		
		i = 0;
		foreach (Transform currTransform in cTransforms) {
			if (currTransform == lightFill) {
				//NOTE: Cannot use origin for the lightFill because it is constantly changing now.
				currTransform.localPosition = new Vector3(lightFillOrigin.x, specialBarPosY);
			}
			else {
				currTransform.localPosition = origin[i];
			}
			i++;
		}
	}
	
	/// <summary>
	/// Eases the fill marker from its current position to newPos over `time`, one fixed step at a
	/// time. On the final step the fraction reaches at least 1, and Lerp clamps it, so the marker
	/// lands exactly on newPos.
	/// </summary>
	IEnumerator LerpFill(float time, Vector3 newPos) {
		float elapsedTime = 0;
		Vector3 origin = lightFill.transform.localPosition;
		if (justReset) {
			origin = new Vector3(lightFillX, specialBarPosY);;
			justReset = false;
		}
		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			lightFill.transform.localPosition = Vector3.Lerp(origin, newPos, elapsedTime/time);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Handler for a win icon's AnimationCompleted: it switches to the looping clip and resets the
	/// sprite to opaque white.
	/// </summary>
	public void PlayLoopAnimation(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		animator.Play("RoundWin_Loop");
		animator.Sprite.color = Color.white;
	}
	
	/// <summary>
	/// Moves the fill like LerpFill, but waits one unscaled second between steps while elapsed time
	/// advances by only one fixed step per loop.
	/// </summary>
	IEnumerator LerpUlt(float time, Vector3 newPos) {
		float elapsedTime = 0;
		Vector3 origin = lightFill.transform.localPosition;
		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			lightFill.transform.localPosition = Vector3.Lerp(origin, newPos, elapsedTime/time);
			
			yield return new WaitForSecondsRealtime (1f);
		}
	}
	
	/// <summary>
	/// Fades all child sprites, text meshes and sliced sprites between near-opaque white (or
	/// bgColor for the background) and fully transparent white over `time`. Most children already
	/// at the target colour are skipped during the fade. Afterwards every child is set to the exact
	/// final colour, so a partial last step leaves no residue.
	/// </summary>
	IEnumerator LerpTransparency(float time, bool transparent) {
		float elapsedTime = 0;
		
		while (elapsedTime < time) {
			elapsedTime += Time.fixedDeltaTime;
			
			if (transparent == true) {
				//sprites in children, txtmesh in children, and sliced sprites in children
				foreach (tk2dSprite child in gameObject.GetComponentsInChildren<tk2dSprite>()) {
					if (child == bg) {
						child.color = Color.Lerp(bgColor, transparentWhite, elapsedTime / time);
					}
					else if (child.color != transparentWhite) {
						child.color = Color.Lerp(closeWhite, transparentWhite, elapsedTime / time);
					}
				}
				foreach (tk2dTextMesh child in gameObject.GetComponentsInChildren<tk2dTextMesh>()) {
						child.color = Color.Lerp(closeWhite, transparentWhite, elapsedTime / time);
				}
				foreach (tk2dSlicedSprite child in gameObject.GetComponentsInChildren<tk2dSlicedSprite>()) {
					if (child.color != transparentWhite) {
						if (child == bg) {
							child.color = Color.Lerp(bgColor, transparentWhite, elapsedTime / time);
						}
						else {
							child.color = Color.Lerp(closeWhite, transparentWhite, elapsedTime / time);
						}
					}
				}
			}
			else {
				//sprites in children, txtmesh in children, and sliced sprites in children
				foreach (tk2dSprite child in gameObject.GetComponentsInChildren<tk2dSprite>()) {
					if (child == bg) {
						child.color = Color.Lerp(transparentWhite, bgColor, elapsedTime / time);
					}
					else if (child.color != closeWhite) {
						child.color = Color.Lerp(transparentWhite, closeWhite, elapsedTime / time);
					}
				}
				foreach (tk2dTextMesh child in gameObject.GetComponentsInChildren<tk2dTextMesh>()) {
					child.color = Color.Lerp(transparentWhite, closeWhite, elapsedTime / time);
				}
				foreach (tk2dSlicedSprite child in gameObject.GetComponentsInChildren<tk2dSlicedSprite>()) {
					if (child.color != closeWhite) {
						if (child == bg) {
							child.color = Color.Lerp(transparentWhite, bgColor, elapsedTime / time);
						}
						else {
							child.color = Color.Lerp(transparentWhite, closeWhite, elapsedTime / time);
						}
					}
				}
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		if (transparent == true) {
			foreach (tk2dSprite child in gameObject.GetComponentsInChildren<tk2dSprite>()) {
				child.color = transparentWhite;
			}
			foreach (tk2dTextMesh child in gameObject.GetComponentsInChildren<tk2dTextMesh>()) {
				child.color = transparentWhite;
			}
			foreach (tk2dSlicedSprite child in gameObject.GetComponentsInChildren<tk2dSlicedSprite>()) {
				child.color = transparentWhite;
			}
		}
		else {

			foreach (tk2dSprite child in gameObject.GetComponentsInChildren<tk2dSprite>()) {
				if (child == bg) {
					child.color = bgColor;
				}
				else {
					child.color = closeWhite;
				}
			}
			foreach (tk2dTextMesh child in gameObject.GetComponentsInChildren<tk2dTextMesh>()) {
				child.color = closeWhite;
			}
			foreach (tk2dSlicedSprite child in gameObject.GetComponentsInChildren<tk2dSlicedSprite>()) {
				if (child == bg) {
					child.color = bgColor;
				}
				else {
					child.color = closeWhite;
				}
			}
		}
	}
}
