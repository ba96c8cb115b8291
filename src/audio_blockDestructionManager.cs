/*
 * Plays a positioned one-shot FMOD sound when a block is destroyed. Start keeps the first manager
 * in a static field and destroys any later copy; spawnSound picks an event path from the block
 * type, places the instance at the given object and starts it.
 */
using UnityEngine;

public class audio_blockDestructionManager : class_audiotools
{
    //Sets sfx when a block is destroyed

    static audio_blockDestructionManager inst_me;

    [FMODUnity.EventRef]
    public string event_ground;
    [FMODUnity.EventRef]
    public string event_crate;
    [FMODUnity.EventRef]
    public string event_bomb;

    public FMOD.Studio.EventInstance inst_workingInstance;

    private void Start()
    {
        guaranteeAlone();
    }
    void guaranteeAlone()
    {
        if (inst_me != null && inst_me != this)
        { Destroy(this.gameObject);
            return;
        }
        inst_me = this;
    }

  

    /// <summary>
    /// Crate and Bomb have their own events; every other block type falls back to the ground event.
    /// </summary>
    string getEventType(BlockType _type)
    {
        switch (_type)
        {
            case BlockType.Crate: return event_crate;
            case BlockType.Bomb: return event_bomb;
        }
        return event_ground;
    }


    public FMOD.Studio.EventInstance spawnSound(BlockType _type, GameObject _object)
    {
        inst_workingInstance = createInstance(getEventType(_type));
        inst_workingInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(_object));
        inst_workingInstance.start();
        // Releasing right after start lets FMOD free the instance once it finishes, so the
        // returned handle is only good until then.
        inst_workingInstance.release();
        return inst_workingInstance;
    }
}
