using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The online match manager. It sits disabled in single-player scenes too: whether it is active
/// and enabled is how the other scripts tell an online match, so instance is set in Awake.
/// </summary>
public class RoomMultiplayerMenu : Photon.MonoBehaviour {
    public static RoomMultiplayerMenu instance;

    public GameObject Player;
    public GameObject floatingDamageTextPrefab;
    public Canvas canvas;
    public string gameMode;
    public GameObject buyMenu;
    public GameObject buyGunMenu;
    public GameObject weaponsAvailableGrid;
    public List<GameObject> floaters = new List<GameObject>();

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Takes the mode from the room and starts the local kill count, which the hit code adds to.
    /// </summary>
    void Start() {
        gameMode = (string)PhotonNetwork.room.customProperties["GameMode"];
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Kills", 0 } });
    }

    [PunRPC]
    void PlayerKilledAi(string playerName) {
        Feedback.ShowPopup(playerName + " killed an enemy", 2f);
    }
}
