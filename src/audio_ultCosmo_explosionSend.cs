using UnityEngine;

/*
Makes the blocks hit by a cosmo ultimate also emit the right sound.
*/

public class audio_ultCosmo_explosionSend : MonoBehaviour 
{
	//Reference to block destruction sound
	public audio_blockDestructionManager inst_audio;

	/// <summary>
	/// Plays the bomb block sound once when spawned. Does nothing if the scene has no block
	/// destruction manager.
	/// </summary>
	void Start ()
	{
		inst_audio = FindObjectOfType<audio_blockDestructionManager>();
		if (inst_audio)
			inst_audio.spawnSound(BlockType.Bomb, gameObject);
	}
	
}
