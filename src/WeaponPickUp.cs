using UnityEngine;

/// <summary>
/// Remembers the weapon item the player stands in.
/// </summary>
public class WeaponPickUp : MonoBehaviour
{
    [HideInInspector]
    public GameObject WeaponToPick;

    public void AssignWeapon(GameObject weaponItem)
    {
        WeaponToPick = weaponItem;
    }
}
