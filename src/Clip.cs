/*
 * Names an animation clip and its playback settings, so clips can be looked up by name.
 */
using System;
using UnityEngine;

[Serializable]
public class Clip
{
    public string name;
    public AnimationClip animationClip;
    public WrapMode wrapMode;
    public float speed;
}
