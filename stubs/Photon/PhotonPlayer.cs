// Stand-in for Photon PUN classic's PhotonPlayer, RoomInfo and Room (PUN can't be had here):
// the local player and the offline room, each with a live table of custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    private readonly Hashtable properties = new Hashtable();

    internal PhotonPlayer(string name)
    {
        this.name = name;
    }

    public string name { get; internal set; }

    // The live table: writes through this reference change the player's properties.
    public Hashtable customProperties
    {
        get { return properties; }
    }

    // Offline there are no other clients to sync with, so this only merges the keys.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        foreach (var pair in propertiesToSet)
        {
            properties[pair.Key] = pair.Value;
        }
    }
}

public class RoomInfo
{
    private readonly Hashtable properties = new Hashtable();

    internal RoomInfo(int playerCount)
    {
        this.playerCount = playerCount;
    }

    public Hashtable customProperties
    {
        get { return properties; }
    }

    public int playerCount { get; private set; }
}

public class Room : RoomInfo
{
    internal Room(int playerCount) : base(playerCount)
    {
    }
}
