// Stand-in for 2D Toolkit's tk2dSpriteAnimation (animation library; not the real library).
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip clip in clips)
            if (clip.name == name) return clip;
        return null;
    }
}
