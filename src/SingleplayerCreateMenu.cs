using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;

/// <summary>
/// The single-player match set-up: reads the numbers its lists show into ConnectMenu.
/// </summary>
public class SingleplayerCreateMenu : Singleton<SingleplayerCreateMenu>
{
    public ListHandler aiToKill;
    public ListHandler matchTimeInSeconds;
    public ListHandler numberOfCollectibleObjectsToSpawn;

    /// <summary>
    /// A list that has not shown a number yet (its Awake not run) leaves its setting as it is.
    /// </summary>
    public void SetMatchValues()
    {
        ConnectMenu.instance.aiToKill = Read(aiToKill, ConnectMenu.instance.aiToKill);
        ConnectMenu.instance.matchTimeInSeconds = Read(matchTimeInSeconds, ConnectMenu.instance.matchTimeInSeconds);
        ConnectMenu.instance.numberOfCollectibleObjectsToSpawn = Read(numberOfCollectibleObjectsToSpawn, ConnectMenu.instance.numberOfCollectibleObjectsToSpawn);
    }

    static int Read(ListHandler list, int current)
    {
        int value;
        return int.TryParse(list.text.text, out value) ? value : current;
    }
}
