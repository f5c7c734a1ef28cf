using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The living human players of an online wave match.
/// </summary>
public class WaveHumanSpectatorManager : MonoBehaviour {
    public static WaveHumanSpectatorManager instance;

    public List<GameObject> players = new List<GameObject>();

    void Awake() {
        instance = this;
    }
}
