/*
 * Runs the between-rounds results panel, which has one colored row per player slot and tracks
 * eliminations, round wins and crowns. Start colors the rows, hides rows with no character, and
 * builds one elimination sprite per player from a prefab. SetEliminationThisRound clones those
 * sprites into the killer's row and queues them, and IncrementWin records the round winner.
 * PlayDropAnimations then plays the winner's anchor, drops the queued sprites in order, refreshes
 * crowns and empties the queue. LateUpdate pins the panel to the main camera and slides it between
 * offscreen (xPos -1) and centre (xPos 0.5).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoundTransition : MonoBehaviour
{
	#region Private Variables

	private GlobalData 			gd;
	private Gamemode 			gamemode;
	[SerializeField] private GameObject ElimSpritePrefab;
	/// <summary>
	/// Per-player template sprites, indexed by player ID and left null for empty slots; only their
	/// clones are shown in rows.
	/// </summary>
	private GameObject[] 		playerHurtSprites;

	// For trailing win sequence
	private List<GameObject>	orderElims;

	// P1, P2, P3, P4
	private Color				p1 = new Color(228f/255f, 57f/255f, 46f/255f, 255f/255f); //E4392E
	private Color				p2 = new Color(30f/255f, 123f/255f, 244f/255f, 255f/255f);	//1E7BF4
	private Color				p3 = new Color(246f/255f, 198f/255f, 30f/255f, 255f/255f);	//F6C61E
	private Color				p4 = new Color(103f/255f, 182f/255f, 54f/255f, 255f/255f);	//67B636
	#endregion

	#region Public Variables

	/// <summary>
	/// Row index equals player ID. Start and UpdateCrownStates index 0 to 3 directly, so at least
	/// four rows must be assigned.
	/// </summary>
	public RoundResults[]	CharacterResults;

	public SpriteRenderer 	fadeLayer;

	/// <summary>
	/// Direction of the slide in LateUpdate: true moves xPos toward -1, false toward 0.5.
	/// </summary>
	public bool offscreen = true;
	[HideInInspector]
	public float xPos = -1f;

	#endregion

	Vector3 oScale;
	/// <summary>
	/// Assumes gd.Players has no more entries than CharacterResults, since both arrays share the
	/// index i.
	/// </summary>
	void Start()
	{
		gd = GameObject.FindObjectOfType<GlobalData>();
		gamemode = GameObject.FindObjectOfType<Gamemode>();

		playerHurtSprites = new GameObject[gd.Players.Length];

		CharacterResults[0].PlayerBG.color = p1;
		CharacterResults[0].leftSlice.color = p1;
		CharacterResults[0].rightSlice.color = p1;
		CharacterResults[1].PlayerBG.color = p2;
		CharacterResults[1].leftSlice.color = p2;
		CharacterResults[1].rightSlice.color = p2;
		CharacterResults[2].PlayerBG.color = p3;
		CharacterResults[2].leftSlice.color = p3;
		CharacterResults[2].rightSlice.color = p3;
		CharacterResults[3].PlayerBG.color = p4;
		CharacterResults[3].leftSlice.color = p4;
		CharacterResults[3].rightSlice.color = p4;
		for (int i = 0; i < gd.Players.Length; i++)
		{
			if (gd.Players[i].CharacterType == PlayerCharacter.None)
			{
				CharacterResults[i].PlayerBG.GetComponent<Renderer>().enabled = false;
				CharacterResults[i].leftSlice.GetComponent<Renderer>().enabled = false;
				CharacterResults[i].rightSlice.GetComponent<Renderer>().enabled = false;
				CharacterResults[i].PlayerPortrait.GetComponent<Renderer>().enabled = false;
				CharacterResults[i].winAnchors[0].GetComponent<Renderer>().enabled = false;
				CharacterResults[i].winAnchors[1].GetComponent<Renderer>().enabled = false;
				CharacterResults[i].winAnchors[2].GetComponent<Renderer>().enabled = false;
			}
			else
			{
				AssignPortraitPaletteSwap(CharacterResults[i].PlayerPortrait, gd.Players[i].Palette, gd.Players[i].CharacterType);
				// Parented to this panel and placed at world x=10, away from the row anchors.
				playerHurtSprites[i] = GameObject.Instantiate(ElimSpritePrefab, transform);
				playerHurtSprites[i].transform.position = Vector3.right*10f;
				playerHurtSprites[i].GetComponent<RoundTransitionElim>().AssignElimPaletteSwap(gd.Players[i].Palette, gd.Players[i].CharacterType);
			}
		}

		orderElims = new List<GameObject>();
		DontDestroyOnLoad(this);

		// Captured once here; LateUpdate multiplies it by the camera's orthographic size so the
		// panel keeps the same on-screen size when the camera zooms.
		oScale = transform.localScale;
	}
	void LateUpdate(){
		float cameraSize = Camera.main.orthographicSize;
		// xPos is a fraction of screen width: 0.5 is the horizontal centre, and -1 is one full
		// screen width left of the left edge.
		Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth * xPos, Camera.main.pixelHeight * 0.5f, 0));
		
		transform.position = targetPos + Vector3.forward * 10f;
		transform.localScale = oScale * cameraSize;
		if (offscreen)
		{
			// At 2.5 screen widths per second, moving from 0.5 to -1 takes 0.6 s. The bound is
			// checked before the step, so the last frame can overshoot slightly (e.g. -0.98
			// becomes -1.02).
			if (xPos > -1){
				xPos -= 2.5f * Time.deltaTime;
			}
		}
		else
		{
			if (xPos < 0.5f){
				xPos += 2.5f * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// A value of 5 marks a free slot in markedElims. The first free slot takes the eliminated ID,
	/// and the slot index also picks the anchor and sort order (i + 20, so later slots draw on
	/// top). If the row has no free slot, nothing is recorded.
	/// </summary>
	public void SetEliminationThisRound(int _killerID, int _eliminatedID)
	{
		for (int i = 0; i < CharacterResults[_killerID].markedElims.Length; i++)
		{
			if (CharacterResults[_killerID].markedElims[i] == 5)
			{
				CharacterResults[_killerID].markedElims[i] = _eliminatedID;
				// Clones the eliminated player's template, so playerHurtSprites[_eliminatedID]
				// must exist (that player had a character).
				GameObject go = GameObject.Instantiate(playerHurtSprites[_eliminatedID], CharacterResults[_killerID].elimAnchors[i]);
				orderElims.Add(go);
				go.transform.localPosition = Vector3.zero;
				go.GetComponent<tk2dSprite>().SortingOrder = i + 20;
				return;
			}
		}
	}
	void ProcessInfoFromGlobalData(){
		for (int i = 0; i < gd.Players.Length; i++)
		{
			CharacterResults[i].recordedWins = gd.Players[i].Wins;
		}
	}

	int winningPlayer;
	/// <summary>
	/// Zero-based index into winAnchors for the win just earned.
	/// </summary>
	int winThisRound;
	/// <summary>
	/// Only ever raised, never lowered, so it holds the highest win count seen.
	/// </summary>
	int mostWins;
	/// <summary>
	/// Example: a player with 1 recorded win wins again, so recordedWins becomes 2, winThisRound
	/// becomes 1, and mostWins rises to 2 if it was lower.
	/// </summary>
	public void IncrementWin(int _playerID)
	{
		CharacterResults[_playerID].recordedWins++;
		winningPlayer = _playerID;
		winThisRound = CharacterResults[_playerID].recordedWins - 1;

		if (mostWins < CharacterResults[_playerID].recordedWins)
		{
			mostWins = CharacterResults[_playerID].recordedWins;
		}
	}
	public void StartLerpBGColor(float _time, Color _color)
	{
		StartCoroutine(LerpBGColor(_time, _color));
	}
	public void StartPlayDropAnimations()
	{
		StartCoroutine(PlayDropAnimations(0.2f));
	}
	public void SetElimsEndPosition()
	{
		foreach (GameObject go in orderElims)
		{
			go.SendMessage("EndPosition");
		}
	}
	/// <summary>
	/// Uses realtime waits, so it runs even while Time.timeScale is 0. IncrementWin must run first
	/// so winningPlayer and winThisRound name a valid anchor.
	/// </summary>
	public IEnumerator PlayDropAnimations(float _delay)
	{
		yield return new WaitForSecondsRealtime(0.4f);
		CharacterResults[winningPlayer].winAnchors[winThisRound].GetComponent<RoundTransitionWin>().PlayWinAnimation();
		foreach (GameObject go in orderElims)
		{
			go.SendMessage("StartDropAnimation");
			yield return new WaitForSecondsRealtime(_delay);
		}

		// Crowns are updated only after every drop has started; clearing the queue keeps these
		// sprites out of the next round's drops. markedElims is not reset here.
		UpdateCrownStates();
		orderElims.Clear();
	}
	/// <summary>
	/// Every row at or above mostWins gets a crown, so ties share it. With mostWins still 0, every
	/// row qualifies.
	/// </summary>
	public void UpdateCrownStates()
	{
		for (int i = 0; i < 4; i++)
		{
			if (CharacterResults[i].recordedWins >= mostWins)
			{
				if (!CharacterResults[i].crown.crownActive)
				{
					CharacterResults[i].crown.PlayAppearAnimation();
				}
			}
			else if (CharacterResults[i].crown.crownActive)
			{
				CharacterResults[i].crown.PlayBreakAnimation();
			}
		}
	}
	/// <summary>
	/// Sets xPos straight to 0.5 and stacks the rows down the panel at y 0.25, -0.12, -0.49, -0.86
	/// (0.37 apart), hiding each row's background sprite and win anchors.
	/// </summary>
	public void EndGameScreenResults()
	{
		float percentLeft = 	0.45f;
		float percentRight = 	0.30f;
		float percentBG =		0.9f;
		xPos = 0.5f;

		CharacterResults[0].PlayerBG.GetComponent<RectTransform>().localPosition = new Vector3(percentLeft, 0.25f, 0);
		CharacterResults[0].PlayerBG.GetComponent<RectTransform>().localScale = new Vector3(percentBG, percentBG);
		CharacterResults[0].PlayerPortrait.transform.localPosition = new Vector3(percentRight, 0, 0);
		CharacterResults[0].PlayerBG.GetComponent<SpriteRenderer>().enabled = false;
		CharacterResults[0].winAnchors[0].GetComponent<Renderer>().enabled = false;
		CharacterResults[0].winAnchors[1].GetComponent<Renderer>().enabled = false;
		CharacterResults[0].winAnchors[2].GetComponent<Renderer>().enabled = false;

		CharacterResults[1].PlayerBG.GetComponent<RectTransform>().localPosition = new Vector3(percentLeft, -0.12f, 0);
		CharacterResults[1].PlayerBG.GetComponent<RectTransform>().localScale = new Vector3(percentBG, percentBG);
		CharacterResults[1].PlayerPortrait.transform.localPosition = new Vector3(percentRight, 0, 0);
		CharacterResults[1].PlayerBG.GetComponent<SpriteRenderer>().enabled = false;
		CharacterResults[1].winAnchors[0].GetComponent<Renderer>().enabled = false;
		CharacterResults[1].winAnchors[1].GetComponent<Renderer>().enabled = false;
		CharacterResults[1].winAnchors[2].GetComponent<Renderer>().enabled = false;

		CharacterResults[2].PlayerBG.GetComponent<RectTransform>().localPosition = new Vector3(percentLeft, -0.49f, 0);
		CharacterResults[2].PlayerBG.GetComponent<RectTransform>().localScale = new Vector3(percentBG, percentBG);
		CharacterResults[2].PlayerPortrait.transform.localPosition = new Vector3(percentRight, 0, 0);
		CharacterResults[2].PlayerBG.GetComponent<SpriteRenderer>().enabled = false;
		CharacterResults[2].winAnchors[0].GetComponent<Renderer>().enabled = false;
		CharacterResults[2].winAnchors[1].GetComponent<Renderer>().enabled = false;
		CharacterResults[2].winAnchors[2].GetComponent<Renderer>().enabled = false;

		CharacterResults[3].PlayerBG.GetComponent<RectTransform>().localPosition = new Vector3(percentLeft, -0.86f, 0);
		CharacterResults[3].PlayerBG.GetComponent<RectTransform>().localScale = new Vector3(percentBG, percentBG);
		CharacterResults[3].PlayerPortrait.transform.localPosition = new Vector3(percentRight, 0, 0);
		CharacterResults[3].PlayerBG.GetComponent<SpriteRenderer>().enabled = false;
		CharacterResults[3].winAnchors[0].GetComponent<Renderer>().enabled = false;
		CharacterResults[3].winAnchors[1].GetComponent<Renderer>().enabled = false;
		CharacterResults[3].winAnchors[2].GetComponent<Renderer>().enabled = false;
		// Reaches only sprites still queued in orderElims; PlayDropAnimations empties that queue.
		SetElimsEndPosition();
	}
	/// <summary>
	/// Advances by fixedDeltaTime once per physics step. Example: _time 0.5 at 0.02 takes 25 steps,
	/// and the last step reaches t = 1, so the color ends exactly on _color. With _time 0 the loop
	/// never runs and the color is unchanged.
	/// </summary>
	public IEnumerator LerpBGColor(float _time, Color _color)
	{
		float elapsedTime = 0;
		Color oColor = fadeLayer.color;
		while (elapsedTime < _time)
		{
			elapsedTime += Time.fixedDeltaTime;
			fadeLayer.color = Color.Lerp(oColor, _color, elapsedTime / _time);
			yield return new WaitForFixedUpdate();
		}
	}

	// Checks what character this is supposed to be then assign a palette swap to it
	void AssignPortraitPaletteSwap(tk2dSprite _sprite, int _palette, PlayerCharacter pc)
	{
		// Each branch adds that character's palette swap component to the portrait's own object,
		// giving it a one-sprite array and the palette index. A character with no branch here gets
		// no swap and keeps its current frame.
		if (pc == PlayerCharacter.MagicalGirl)
		{
			PaletteSwapMagicalGirl palSwap = _sprite.gameObject.AddComponent<PaletteSwapMagicalGirl>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("mg_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.Ninja)
		{
			PaletteSwapNinja palSwap = _sprite.gameObject.AddComponent<PaletteSwapNinja>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("n_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.Mecha)
		{
			PaletteSwapMecha palSwap = _sprite.gameObject.AddComponent<PaletteSwapMecha>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("g_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.Sports)
		{
			PaletteSwapAthlete palSwap = _sprite.gameObject.AddComponent<PaletteSwapAthlete>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("s_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.Cardgames)
		{
			PaletteSwapCardGamer palSwap = _sprite.gameObject.AddComponent<PaletteSwapCardGamer>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("c_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.CosmicLad)
		{
			PaletteSwapCosmoKid palSwap = _sprite.gameObject.AddComponent<PaletteSwapCosmoKid>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("ck_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.Fencergal)
		{
			PaletteSwapFencer palSwap = _sprite.gameObject.AddComponent<PaletteSwapFencer>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("f_portrait_idle1/0");
		}
		else if(pc == PlayerCharacter.PsyFighter)
		{
			PaletteSwapPFighter palSwap = _sprite.gameObject.AddComponent<PaletteSwapPFighter>();
			palSwap.characterSprites = new tk2dSprite[1];
			palSwap.characterSprites[0] = _sprite;
			palSwap.index = _palette;
			// Last step is to set the outgoing sprite back to idle
			_sprite.SetSprite("p_portrait_idle1/0");
		}
	}
	/// <summary>
	/// One results row. winAnchors is indexed by win count minus one, and elimAnchors runs parallel
	/// to markedElims (slot i uses anchor i).
	/// </summary>
	[System.Serializable]
	public class RoundResults{
		public tk2dSprite PlayerPortrait;
		public SpriteRenderer leftSlice;
		public SpriteRenderer PlayerBG;
		public SpriteRenderer rightSlice;
		public Transform[] winAnchors;
		public Transform[] elimAnchors;
		/// <summary>
		/// Slots hold eliminated player IDs, with 5 meaning free; SetEliminationThisRound fills
		/// them in order.
		/// </summary>
		public int[] markedElims;
		[HideInInspector]
		public int recordedWins;
		public RoundTransitionCrown crown;
	}
}
