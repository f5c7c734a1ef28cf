// Stand-in for Photon PUN classic's PhotonNetwork and PhotonTargets (PUN can't be had here).
// There is no server: the host makes an offline room in which the local player is the master,
// and registers the prefabs that PhotonNetwork.Instantiate may copy by name.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets
{
    All,
    AllBuffered
}

public static class PhotonNetwork
{
    private const string DefaultPlayerName = "Player";

    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private static PhotonPlayer localPlayer = new PhotonPlayer(DefaultPlayerName);
    private static Room currentRoom;

    // Null outside a room.
    public static Room room
    {
        get { return currentRoom; }
    }

    // The local player; it exists before any room.
    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    // Offline the local player is the master of its room.
    public static bool isMasterClient
    {
        get { return currentRoom != null; }
    }

    // Host API: joins an offline room with one player, the local one, who is master.
    // The player is renamed and its properties are replaced by playerProperties.
    public static void CreateOfflineRoom(Hashtable roomProperties, string playerName, Hashtable playerProperties)
    {
        Room newRoom = new Room(1);
        Merge(newRoom.customProperties, roomProperties);
        localPlayer.name = playerName;
        localPlayer.customProperties.Clear();
        Merge(localPlayer.customProperties, playerProperties);
        currentRoom = newRoom;
    }

    // Host API: the prefab that PhotonNetwork.Instantiate(name, ...) copies.
    public static void RegisterPrefab(string name, GameObject prefab)
    {
        prefabs[name] = prefab;
    }

    // Called by Engine.Reset: leaves the room, forgets the prefabs, makes a fresh local player.
    internal static void Reset()
    {
        currentRoom = null;
        prefabs.Clear();
        localPlayer = new PhotonPlayer(DefaultPlayerName);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(\"" + prefabName + "\") outside a room.");
            return null;
        }
        GameObject prefab;
        if (prefabName == null || !prefabs.TryGetValue(prefabName, out prefab) || !prefab)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab registered as \"" + prefabName + "\".");
            return null;
        }
        return Object.Instantiate(prefab, position, rotation);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (!targetGo)
        {
            Debug.LogError("PhotonNetwork.Destroy: the GameObject is null or already destroyed.");
            return;
        }
        Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView)
    {
        if (!targetView)
        {
            Debug.LogError("PhotonNetwork.Destroy: the PhotonView is null or already destroyed.");
            return;
        }
        Object.Destroy(targetView.gameObject);
    }

    private static void Merge(Hashtable into, Hashtable from)
    {
        if (from == null)
        {
            return;
        }
        foreach (var pair in from)
        {
            into[pair.Key] = pair.Value;
        }
    }
}
