using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online wave: the master spawns its enemies over the network and keeps the live ones.
/// </summary>
public class MultiplayerWaveManager : MonoBehaviour {
    public static MultiplayerWaveManager instance;

    public string aiPrefabName;
    public int numberToSpawn;
    public List<GameObject> aiAlive = new List<GameObject>();

    void Awake() {
        instance = this;
    }

    void Start() {
        if (PhotonNetwork.isMasterClient) {
            for (int i = 0; i < numberToSpawn; i++) {
                aiAlive.Add(PhotonNetwork.Instantiate(aiPrefabName, transform.position, transform.rotation, 0));
            }
        }
    }
}
