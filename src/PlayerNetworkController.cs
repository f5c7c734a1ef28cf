using UnityEngine;

/// <summary>
/// Marks the root of an online player, and hands this client's own player to the room and every
/// player to the wave's human list when it wakes.
/// </summary>
public class PlayerNetworkController : MonoBehaviour
{
    public PlayerDamage playerDamage;
    public CharacterAnimation characterAnimation;

    void Awake()
    {
        playerDamage = GetComponent<PlayerDamage>();
        if (gameObject.GetPhotonView().isMine)
        {
            RoomMultiplayerMenu.instance.Player = gameObject;
        }
        if (WaveHumanSpectatorManager.instance)
        {
            WaveHumanSpectatorManager.instance.players.Add(gameObject);
        }
    }
}

/// <summary>
/// The third-person model's animation; activeWeapon picks the weapon it shows.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
    public string activeWeapon;
}
