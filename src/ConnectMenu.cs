using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the chosen match settings from the menu into the game scene; kept across level loads.
/// </summary>
public class ConnectMenu : MonoBehaviour
{
    public static ConnectMenu instance;

    public string gameMode;
    public string enemyType;
    public int maxAi;
    public int aiToKill;
    public int matchTimeInSeconds;
    public int numberOfCollectibleObjectsToSpawn;
    public List<Weapon> Loadout;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
