/*
 * Gives a tile block hit points and a lifecycle that depends on its type. Start picks a sprite and
 * HP by type, OnTakeDamage subtracts damage, and UpdateBlockState calls Die once HP reaches zero.
 * Die plays a sound through the scene's destruction audio manager, spawns particles and drops,
 * then destroys the object. Collapse blocks are the exception: the Collapse coroutine hides them
 * instead, and Repair may restore them unless JudgmentStart has run. Card blocks run a timed
 * coroutine that turns on blinking in Update and then calls Die.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BlockBehavior : MonoBehaviour {
	/// <summary>
	/// Copied into CurHP at the end of Start, after some types have overridden it to 1.
	/// </summary>
	[ SerializeField ] private float MaxHP;
	private float CurHP;
	public bool RandomizeCollapseSprites = false;
	public float CollapseRate = 0f;
	public BlockType chosenBlockType = BlockType.Brick;
	private tk2dTiledSprite BlockSprite;
	private ParticleSpawner particlespawner;
	[ SerializeField ] private GameObject Drop;
	private bool inJudgment = false;
	public audio_blockDestructionManager inst_audio_blockDestructionManager;
	public List< GameObject > CrateItemList = new List< GameObject >();

	//	Card Type variables
	private bool cardBlinking = false;
	public float CollapseRefeshRate = 5f;
	private float blinkDuration = 0.133f;
	private float blinkTimer = 0;
	// Use this for initialization
	void Start () {
		particlespawner = this.gameObject.GetComponent<ParticleSpawner>();
		BlockSprite = this.gameObject.GetComponent<tk2dTiledSprite>();
		inst_audio_blockDestructionManager = GameObject.FindObjectOfType< audio_blockDestructionManager > ();
		if (chosenBlockType == BlockType.Brick) {
			int Offset = 4;
			int min = BlockSprite.spriteId;
			int max = min + Offset;
			// With int arguments Random.Range excludes max, so this picks from spriteId to
			// spriteId+3; for example, spriteId 8 gives 8 to 11. Only result 0 also forces MaxHP
			// to 1, and a result with no case keeps the current sprite.
			switch ((int)Mathf.Round (Random.Range (min, max))) {
			case 0:
				BlockSprite.SetSprite (0);
				MaxHP = 1;
				break;
			case 1:
				BlockSprite.SetSprite (1);
				break;
			case 2:
				BlockSprite.SetSprite (2);
				break;
			case 3:
				BlockSprite.SetSprite (3);
				break;
			case 8:
				BlockSprite.SetSprite (8);
				break;
			case 9:
				BlockSprite.SetSprite (9);
				break;
			case 10:
				BlockSprite.SetSprite (10);
				break;
			case 11:
				BlockSprite.SetSprite (11);
				break;
			}
		} 
		else if (chosenBlockType == BlockType.Collapse && RandomizeCollapseSprites) 
		{	
			int Offset = 4;
			int min = BlockSprite.spriteId;
			int max = min + Offset;
			// Same draw for collapse sprites: spriteId 4 yields 4 to 7, and 12 yields 12 to 15.
			switch ((int)Mathf.Round (Random.Range (min, max))) {
				case 4:
					BlockSprite.SetSprite (4);
					break;
				case 5:
					BlockSprite.SetSprite (5);
					break;
				case 6:
					BlockSprite.SetSprite (6);
					break;
				case 7:
					BlockSprite.SetSprite (7);
					break;
				case 12:
					BlockSprite.SetSprite (12);
					break;
				case 13:
					BlockSprite.SetSprite (13);
					break;
				case 14:
					BlockSprite.SetSprite (14);
					break;
				case 15:
					BlockSprite.SetSprite (15);
					break;
			}
		}
		else if(chosenBlockType == BlockType.Bomb && Drop == null) {
				MaxHP = 1;
				Drop = (GameObject) Resources.Load("Explosion");
		}
		else if (chosenBlockType == BlockType.Crate) {
				MaxHP = 1;
		}
		else if (chosenBlockType == BlockType.Card) {
			// A lifetime of 8 seconds means blinking starts after 6 seconds and Die runs at 8.
			StartCoroutine(this.CardBehavior(8));
		}
		else if(chosenBlockType == BlockType.Random)
		{
			// Yields 0 to 3. Only 0 (one chance in four) turns the block into a 1 HP brick;
			// otherwise it stays Random, which Die destroys without particles or drops.
			int rand = (int)Mathf.Round(Random.Range(0,4));
			switch(rand)
			{
				case 0:
					chosenBlockType = BlockType.Brick;
					BlockSprite.SetSprite(0);
					MaxHP = 1;
					break;
				default:
					break;
			}
		}
		CurHP = MaxHP;
	}
	
	// Update is called once per frame
	void Update () {
		if (cardBlinking == true) {
			blinkTimer += Time.deltaTime;
			if(blinkTimer > blinkDuration) {
				// Alternates between invisible and white once per blinkDuration.
				if(BlockSprite.color != Color.clear) {
					BlockSprite.color = Color.clear;
				}
				else {
					BlockSprite.color = Color.white;
				}
				blinkTimer = 0;
			}
		}
	}

	void OnTakeDamage (DamagePacket packet)
	{
		// The HP check stops a dead block from dying again. This includes a hidden Collapse block,
		// which is never destroyed, until Repair restores CurHP.
		if (chosenBlockType == BlockType.Permanent || CurHP <= 0) {
			return;
		}
		CurHP -= packet._damage_value;
		UpdateBlockState ();
	}
	private void UpdateBlockState(){//this function determines the behavior of the block based on the type of block and its current hp. For example, bomb type blocks need to explode when their HP is 0
		// Reapplied on every call, so a bomb keeps 1 max HP and the Explosion drop even if they
		// were changed.
		if(chosenBlockType == BlockType.Bomb) {
			MaxHP = 1;
			Drop = (GameObject) Resources.Load("Explosion");
		}
		if (CurHP <= 0 && chosenBlockType != BlockType.Permanent) {
			Die ();
		}
	}
	public void ChangeBlockType(BlockType type, tk2dSpriteCollection collection)
	{
		if(chosenBlockType == BlockType.Permanent)
		{
			return;
		}
		// Only Bomb is handled; any other type leaves the block as it was apart from the HP check
		// below.
		switch(type)
		{
			case BlockType.Bomb:
				chosenBlockType = BlockType.Bomb;
				BlockSprite.Collection = collection.spriteCollection;
				BlockSprite.SetSprite(0);
				BlockSprite.Build();
				MaxHP = 1;
				Drop = (GameObject)Resources.Load("Explosion");
				break;
		}
		// Can call Die at once if CurHP is already at or below zero.
		UpdateBlockState();
	}
	public void SpawnDrop(int Amount){
		for (int i = 0; i < Amount; ++i) {
			GameObject D =	Instantiate(Drop, this.transform.position, Quaternion.identity);
		}
	}
	public void Die(){
		if (inst_audio_blockDestructionManager != null) {
			inst_audio_blockDestructionManager.spawnSound(chosenBlockType,gameObject);
		}
		if (chosenBlockType == BlockType.Brick || chosenBlockType == BlockType.Collapse || chosenBlockType == BlockType.Card) {
			//	spawn flower
			particlespawner.Spawn(3);
			// Collapse blocks return before Destroy and are only hidden by the coroutine.
			if(chosenBlockType == BlockType.Collapse)
			{
				StartCoroutine(Collapse(CollapseRate, CollapseRefeshRate));
				return;
			}
		}
		else if (chosenBlockType == BlockType.Bomb) {
			//	spawn bubbles
			particlespawner.Spawn(4);
			GameObject D =	Instantiate(Drop, this.transform.position, Quaternion.identity);
		}
		else if (chosenBlockType == BlockType.Crate)
		{
			//	spawn bubbles
			particlespawner.Spawn(4);
			SpawnDrop(1);
		}
		// Reached by every type except Collapse.
		Destroy(this.gameObject);
	}
	public void TriggerCollapse(float _DelayToCollapse, float _DelayToRepair = 0.0f){
		StartCoroutine (Collapse (_DelayToCollapse,_DelayToRepair));
	}
	IEnumerator Collapse(float _DelayToCollapse, float _DelayToRepair = 0.0f){
		yield return new WaitForSeconds (_DelayToCollapse);
		GetComponent<BoxCollider2D> ().enabled = false;
		GetComponent<MeshRenderer> ().enabled = false;
		// A repair delay of zero or less leaves the block hidden permanently.
		if (_DelayToRepair > 0.0f) {
			StartCoroutine (Repair (_DelayToRepair));
		}
	}
	IEnumerator Repair(float _DelayToRefresh){
		yield return new WaitForSeconds (_DelayToRefresh);
		// Once JudgmentStart has set the flag, a pending repair is abandoned.
		if (inJudgment == true) {
			yield break;
		}
		GetComponent<BoxCollider2D> ().enabled = true;
		GetComponent<MeshRenderer> ().enabled = true;
		// Restored with 1 HP, whatever MaxHP is.
		CurHP = 1;
	}
	//	Block coroutine
	IEnumerator CardBehavior(float _lifetime)
	{
		float elapsedTime = 0;
		while(elapsedTime < _lifetime)
		{
			elapsedTime += Time.deltaTime;
			if(elapsedTime > (_lifetime * 0.75f))
			{
				cardBlinking = true;
			}
			yield return new WaitForFixedUpdate();
		}
		Die();
	}
	void JudgmentStart(){
		inJudgment = true;
	}
}
