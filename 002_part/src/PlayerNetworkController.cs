using UnityEngine;

/// <summary>
/// Marks the root of an online player.
/// </summary>
public class PlayerNetworkController : MonoBehaviour
{
    public PlayerDamage playerDamage;
    public CharacterAnimation characterAnimation;

    void Awake()
    {
        playerDamage = GetComponent<PlayerDamage>();
    }
}

/// <summary>
/// The third-person model's animation; activeWeapon picks the weapon it shows.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
    public string activeWeapon;
}
