/*
 * In a WaveZombies room, the master client moves obj to a randomly chosen spawn transform when
 * this object awakes; the room must define a GameMode property.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerObjectMover : MonoBehaviour {
    public GameObject obj;
    public List<Transform> spawns = new List<Transform>();

    void Awake() {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties["GameMode"].ToString() == "WaveZombies") {
            obj.transform.position = spawns[Random.Range(0, spawns.Count)].position;
        }
    }
}
