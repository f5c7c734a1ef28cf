using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon catalogue, cursor control and experience; kept across level loads.
/// </summary>
public class GameResources : MonoBehaviour
{
    public static GameResources instance;

    /// <summary>
    /// Saves store indexes into this list, so its order must not change.
    /// </summary>
    public List<Weapon> GameWeapons = new List<Weapon>();

    public bool CursorLocked
    {
        get { return Cursor.lockState == CursorLockMode.Locked; }
        set
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GetExp(int xp)
    {
        Authentication.instance.MyAccount.exp += xp;
    }
}
