using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//FMOD
using FMODUnity;
using FMOD;
using FMOD.Studio;

/// <summary>
/// Per-weapon shot and charge sounds attached to the player, with an optional minimum interval
/// between shots.
/// </summary>
public class audio_weaponAudioManager : class_audiotools
{
	private Transform playerTransform;
	private Rigidbody2D playerRigidbody;
	private audio_playerVOManager playerVO;

	//Event keepers
	[FMODUnity.EventRef]
	public string event_shoot;
	[FMODUnity.EventRef]
	public string event_charge;
	[HideInInspector] //Shoot keeper
	public EventInstance inst_shoot;
	[HideInInspector] //Charge keeper
	public EventInstance inst_charge;

	public bool bBurstPrevent = false;   //Are single casts expected for this weapon, and is a flight check necessary?
	public float fBurstWait;   //Smallest interval for fire spamming
	private bool bBurstPreventBool = false;  //Is the weapon waiting for its next usage
	private IEnumerator coroutineBurstPrevent;

	public bool bChargeUpSound = false; //This is for weapons that charge
	public bool bChargeUpParam = false; //This is for weapons with distinct charge parameters

	public bool bWeaponStartsUnloaded;
	private bool bIsPlaying = false;    //It's playing AT ALL
	[HideInInspector]
	public bool bIsChargePlaying = false;   //It's playing a charge sound/can stop playing a charge sound
	public bool bOverrideVO = false;
	public bool bOverrideWithNothing = false;
	[FMODUnity.EventRef]
	public string event_overrideVO;

	//Awake
	void Awake()
	{
		playerTransform = GetComponent<Transform>();
		playerRigidbody = GetComponent<Rigidbody2D>();
    	playerVO = GetComponentInParent<audio_playerVOManager>();
		bIsChargePlaying = false;
		bBurstPreventBool = false;
	}

	void Reset()
	{
		fBurstWait = 0.25f;
		event_shoot = "event:/test/test_1";
		event_charge = "event:/test/test_loop_1";
		bOverrideVO = false;
	}

	void OnDestroy()
	{
		if (inst_charge != null)
		{
			inst_charge.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			inst_charge.release();
		}
		if (inst_shoot != null)
		{
			inst_shoot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			inst_shoot.release();
		}
	}

	/// <summary>
	/// Stops and releases both instances so a disabled weapon leaves no sound playing. The flags
	/// are cleared too (its waitAndRenable stops with it), so it sounds again once enabled.
	/// </summary>
	void OnDisable()
	{
		bBurstPreventBool = bIsChargePlaying = false;
		if (inst_charge != null)
		{
			inst_charge.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			inst_charge.release();
		}
		if (inst_shoot != null)
		{
			inst_shoot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			inst_shoot.release();
		}
	}

	//####################### Shoot ##################################
	public EventInstance playShoot()
	{
		// The charge stops immediately, not with a fade, so it does not overlap the shot.
		if (bChargeUpSound && inst_charge != null)
			{ inst_charge.stop(FMOD.Studio.STOP_MODE.IMMEDIATE); } //This ensures charging sounds are stopping on shoot

		if (event_shoot != null)
		{
			// Without bBurstPrevent every call plays. With it, shots are blocked until
			// waitAndRenable clears the flag fBurstWait seconds later, for example one shot per
			// 0.25 s.
			if ((bBurstPrevent && !bBurstPreventBool) || !bBurstPrevent)
			{
				// The flag is only read when bBurstPrevent is set.
				bBurstPreventBool = true;
			inst_shoot = createInstance(event_shoot);
			// Attached so the 3D sound follows the player's transform and velocity.
			RuntimeManager.AttachInstanceToGameObject(inst_shoot, playerTransform, playerRigidbody);
			inst_shoot.start();
			inst_shoot.release();

				// bOverrideWithNothing skips the voice line entirely. bOverrideVO swaps in
				// event_overrideVO instead of the attack line.
				if (playerVO && !bOverrideWithNothing)
				{
					if (bOverrideVO)
					{
						playerVO.playOverride(event_overrideVO);
					}
					else
					{
						playerVO.playVO(ELDATO.voCharLine.atk, 66);

					}
				}

			bIsPlaying = true;
			// Every successful shot starts its own re-enable coroutine.
			StartCoroutine(waitAndRenable(fBurstWait));

			return inst_shoot;
			}
		}
		// Returns null when event_shoot is null or the burst limit is blocking.
		return null;
	}

	public EventInstance stopShoot()	{
		if (inst_shoot != null)
		{
			inst_shoot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT); 
			inst_shoot.release();
		}
		bIsPlaying = false;
		return inst_shoot;
	}


	//#########################CHARGE##############################
	public EventInstance playCharge()
	{
		if (bChargeUpSound)
		{
			//Create FMOD instance
			inst_charge = createInstance(event_charge);
			// Unlike shots, this is not released after start, so the loop keeps a valid handle
			// until stopCharge, OnDisable or OnDestroy releases it.
			inst_charge.start();

			RuntimeManager.AttachInstanceToGameObject(inst_charge, playerTransform, playerRigidbody);
			bIsChargePlaying = true;
			return inst_charge;
		}
		return null;
	}

	public EventInstance stopCharge()
	{
		if (bChargeUpSound)
		{
			bIsChargePlaying = false;
			if (inst_charge != null)
			{
				inst_charge.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				inst_charge.release();
				return inst_charge;
			}
		}
		return null;
	}


	public float setParam(EventInstance _event, string _paramName, float _paramValue)
	{
		if (_event != null)
		{
			_event.setParameterValue(_paramName, _paramValue);
			// Returns the value that was set, or 0 when no event is given.
			return _paramValue;
		}
		return 0;
	}

	//Allows shooting again once the fBurstWait interval has passed
	IEnumerator waitAndRenable (float _delay)
	{
		yield return new WaitForSeconds(_delay);
		bBurstPreventBool = false;
	}
	
}
