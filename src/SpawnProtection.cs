using UnityEngine;

/// <summary>
/// Protection of a freshly spawned player; the first hit ends it.
/// </summary>
public class SpawnProtection : MonoBehaviour
{
    public bool isProtected = true;

    public void GetHit()
    {
        isProtected = false;
    }
}
