using System;

/// <summary>
/// A walk animation with the speed the agent walks at while it plays.
/// </summary>
[Serializable]
public class WalkClip : Clip
{
    public float walkSpeed;
}
