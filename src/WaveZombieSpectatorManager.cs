using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The zombies that died in an online wave match.
/// </summary>
public class WaveZombieSpectatorManager : MonoBehaviour {
    public static WaveZombieSpectatorManager instance;

    public List<GameObject> deadZombies = new List<GameObject>();

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// The death RPC is buffered, so the same zombie may be reported again; it is counted once.
    /// </summary>
    public void ZombieDied(GameObject zombieRoot) {
        if (!deadZombies.Contains(zombieRoot)) {
            deadZombies.Add(zombieRoot);
        }
    }
}
