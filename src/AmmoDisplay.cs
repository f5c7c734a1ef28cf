using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's gun display: the names of the guns in slots 2 and 3, the active one
/// highlighted.
/// </summary>
public class AmmoDisplay : MonoBehaviour
{
    public static AmmoDisplay instance;

    public WeaponManager weaponManager;
    public Text[] gunNames;
    public Color activeColor = Color.yellow;
    public Color inactiveColor = Color.white;

    void Awake()
    {
        instance = this;
    }

    public void SetGunColor(int slot)
    {
        for (int i = 0; i < gunNames.Length; i++)
        {
            gunNames[i].color = i == slot ? activeColor : inactiveColor;
        }
    }

    public void SetGuns()
    {
        for (int i = 0; i < gunNames.Length; i++)
        {
            gunNames[i].text = weaponManager.allWeapons.Count > i + 2 ? weaponManager.allWeapons[i + 2].weaponName : string.Empty;
        }
    }
}
