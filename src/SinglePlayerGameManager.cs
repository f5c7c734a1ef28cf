using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;

/// <summary>
/// The single-player match: the player's upgrade points, the damage text and the buy menu. It is
/// absent from online scenes, which is how the weapon code tells the two apart.
/// </summary>
public class SinglePlayerGameManager : Singleton<SinglePlayerGameManager>
{
    public int _upgradePoints;
    public bool headshot;
    public GameObject floatingDamageTextPrefab;
    public Canvas canvas;
    public GameObject buyMenu;
    public bool gameOver;
    public int numberOfCollectibleObjectsToSpawn;
    public List<GameObject> activeCollectibleObjects = new List<GameObject>();

    public int upgradePoints
    {
        get { return _upgradePoints; }
        set { _upgradePoints = value; }
    }

    void Start()
    {
        numberOfCollectibleObjectsToSpawn = ConnectMenu.instance.numberOfCollectibleObjectsToSpawn;
        if (Save.Instance)
        {
            upgradePoints = Save.Instance.upgradePoints;
            numberOfCollectibleObjectsToSpawn = Save.Instance.numberOfCollectibleObjectsToSpawn;
        }
    }
}
