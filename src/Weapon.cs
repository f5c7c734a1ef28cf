using System;
using UnityEngine;

/// <summary>
/// One entry of the weapon catalogue; Name equals the weaponName of the prefab's WeaponScript.
/// </summary>
[Serializable]
public class Weapon
{
    public string Name;
    public GameObject Prefab;
    public Vector3 OffsetFromCamera;
}
