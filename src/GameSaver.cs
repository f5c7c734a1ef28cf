/*
 * Records the running single-player match as one save entry and adds it to the shared save list.
 * SaveGame reads the live state of the spawner, game manager, menu and player object. It fills
 * only the fields for the current game mode, plus the fields every mode shares. It then appends
 * the entry to SaveGameHandler's list, keeps at most 20 entries and starts a coroutine. After one
 * second that coroutine writes the list to disk and copies it to PlayerPrefs.
 */
using DalvoMex.Utilities.Unity.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSaver : MonoBehaviour
{
    /// <summary>
    /// Needs the AiSpawner, SinglePlayerGameManager, ConnectMenu, GameResources and SaveGameHandler
    /// instances to exist, and an object tagged "Player" in the scene.
    /// </summary>
    public void SaveGame()
    {
        var xsd = new XmlSaveData();
        // Only the current mode's fields are set here; the others keep their defaults (0 or null)
        // in the saved entry.
        switch (AiSpawner.Instance.state)
        {
            case AiSpawner.AiSpawnerStates.SpFindObject:
                xsd.numberOfCollectibleObjectsToSpawn = SinglePlayerGameManager.Instance.numberOfCollectibleObjectsToSpawn;
                xsd.remainingObjects = SinglePlayerGameManager.Instance.activeCollectibleObjects.Count;
                break;
            case AiSpawner.AiSpawnerStates.SpKillANumberOfZombies:
                xsd.aiToKill = AiSpawner.Instance.aiToKill;
                // Stores what is left, not what was done: aiToKill 50 with 12 kills gives
                // killRemain 38.
                xsd.killRemain = AiSpawner.Instance.aiToKill - AiSpawner.Instance.kills;
                break;
            case AiSpawner.AiSpawnerStates.SpTime:
                xsd.matchTimeInSeconds = AiSpawner.Instance.matchTimeInSeconds;
                break;
            case AiSpawner.AiSpawnerStates.SpWave:
                xsd.currentWave = AiSpawner.Instance.currentWave;
                // "Humans" and "ImZombie" both read humanWaves; the zombie branch below repeats
                // the same steps over zombieWaves.
                if (AiSpawner.Instance.enemyType == "Humans" || AiSpawner.Instance.enemyType == "ImZombie")
                {
                    var xsws = new List<XmlSaveWaves>();
                    for (int i = 0; i < AiSpawner.Instance.humanWaves.Count; i++)
                    {
                        var AiFile = new List<string>();
                        for (int j = 0; j < AiSpawner.Instance.humanWaves[i].Ai.Count; j++)
                        {
                            // In the first wave only, one is added for each living AI whose name
                            // without "(Clone)" equals the entry's prefab name, so enemies still
                            // on the field are respawned on load: numberToSpawn 3 plus two living
                            // "A(Clone)" for prefab "A" gives 5.
                            var sumOfNumber = AiSpawner.Instance.humanWaves[i].Ai[j].numberToSpawn;
                            if (i == 0)
                            {
                                foreach (var ai in AiSpawner.Instance.aiAlive)
                                {
                                    if(ai.name.Replace("(Clone)", string.Empty) == AiSpawner.Instance.humanWaves[i].Ai[j].prefab.name)
                                    {
                                        sumOfNumber++;
                                    }
                                }
                            }
                            // Each AI entry is serialized to its own JSON string, and the whole
                            // container is serialized again below, so the saved waves text holds
                            // JSON nested inside JSON.
                            AiFile.Add(JsonUtility.ToJson(new XmlWaveAi(AiSpawner.Instance.humanWaves[i].Ai[j].prefab.name, sumOfNumber)));
                        }
                        xsws.Add(new XmlSaveWaves(AiSpawner.Instance.humanWaves.ToArray()[i].msg, AiFile.ToArray()));
                    }
                    var xswc = new XmlSaveWavesContainer(xsws.ToArray());
                    // The waves become one JSON string, which SaveSlot.Load turns back into an
                    // XmlSaveWavesContainer.
                    xsd.waves = JsonUtility.ToJson(xswc);
                }
                else if(AiSpawner.Instance.enemyType == "Zombies")
                {
                    var xsws = new List<XmlSaveWaves>();
                    for (int i = 0; i < AiSpawner.Instance.zombieWaves.Count; i++)
                    {
                        var AiFile = new List<string>();
                        for (int j = 0; j < AiSpawner.Instance.zombieWaves[i].Ai.Count; j++)
                        {
                            var sumOfNumber = AiSpawner.Instance.zombieWaves[i].Ai[j].numberToSpawn;
                            if (i == 0)
                            {
                                foreach (var ai in AiSpawner.Instance.aiAlive)
                                {
                                    if (ai.name.Replace("(Clone)", string.Empty) == AiSpawner.Instance.zombieWaves[i].Ai[j].prefab.name)
                                    {
                                        sumOfNumber++;
                                    }
                                }
                            }
                            AiFile.Add(JsonUtility.ToJson(new XmlWaveAi(AiSpawner.Instance.zombieWaves[i].Ai[j].prefab.name, sumOfNumber)));
                        }
                        xsws.Add(new XmlSaveWaves(AiSpawner.Instance.zombieWaves.ToArray()[i].msg, AiFile.ToArray()));
                    }
                    var xswc = new XmlSaveWavesContainer(xsws.ToArray());
                    xsd.waves = JsonUtility.ToJson(xswc);
                }
                break;
        }
        xsd.levelName = Application.loadedLevelName;
        xsd.spGameMode = ConnectMenu.instance.gameMode;
        xsd.enemyType = AiSpawner.Instance.enemyType;
        xsd.saveTime = System.DateTime.Now;
        // Subtracts AiSpawner.refTime from the rounded seconds since DateTime.MinValue, so the
        // result is a duration only if refTime uses that same scale: now 63,800,000,600 and
        // refTime 63,800,000,000 gives 600.
        xsd.spanTime = System.Math.Round(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds) - AiSpawner.Instance.refTime;
        xsd.maxAi = AiSpawner.Instance.maxAi;
        // The loadout is stored as indices into GameResources.GameWeapons, matched by Name; the
        // break keeps the first match, and a weapon with no match is skipped, so the array can be
        // shorter than the loadout.
        var loadoutFile = new List<int>();
        foreach(var current in ConnectMenu.instance.Loadout)
        {
            foreach(var gamew in GameResources.instance.GameWeapons)
            {
                if(current.Name == gamew.Name)
                {
                    loadoutFile.Add(GameResources.instance.GameWeapons.IndexOf(gamew));
                    break;
                }
            }
        }
        xsd.loadout = loadoutFile.ToArray();
        // The root of the tagged object is taken so that its components, health and weapons, can
        // be found from one place; this throws if no object has the tag.
        var player = GameObject.FindGameObjectWithTag("Player").transform.root.gameObject;
        xsd.playerPos = player.transform.position;
        // SaveSlot.Load rebuilds the position from this float array, not from playerPos.
        xsd.pos = new float[] { player.transform.position.x, player.transform.position.y, player.transform.position.z};
        xsd.playerHealth = player.GetComponent<SinglePlayerDamage>().hp;
        xsd.upgradePoints = SinglePlayerGameManager.Instance.upgradePoints;
        // In "ImZombie" the grenade and gun fields are skipped and stay 0.
        if(ConnectMenu.instance.enemyType != "ImZombie")
        {
            var wm = player.GetComponentInChildren<WeaponManager>(true);
            // The grenade count is read back from the button's label, so int.Parse throws if that
            // text is not a whole number.
            xsd.nadeCount = int.Parse(CrossplatformNadeButtons.Instance.GetComponentInChildren<UnityEngine.UI.Text>().text);
            // Weapon slots 2 and 3 map to gunOne and gunTwo; a grenade launcher stores only its
            // ammo, and other gun types leave both fields at 0.
            if (wm.allWeapons.Count > 2)
                switch (wm.allWeapons[2].GunType)
                {
                    case WeaponScript.gunType.GRENADE_LAUNCHER:
                        xsd.gunOneBullets = wm.allWeapons[2].grenadeLauncher.ammoCount;
                        break;
                    case WeaponScript.gunType.MACHINE_GUN:
                        xsd.gunOneBullets = wm.allWeapons[2].machineGun.bulletsLeft;
                        xsd.gunOneClips = wm.allWeapons[2].machineGun.clips;
                        break;
                    case WeaponScript.gunType.SHOTGUN:
                        xsd.gunOneBullets = wm.allWeapons[2].ShotGun.bulletsLeft;
                        xsd.gunOneClips = wm.allWeapons[2].ShotGun.clips;
                        break;
                }
            if (wm.allWeapons.Count > 3)
                switch (wm.allWeapons[3].GunType)
                {
                    case WeaponScript.gunType.GRENADE_LAUNCHER:
                        xsd.gunTwoBullets = wm.allWeapons[3].grenadeLauncher.ammoCount;
                        break;
                    case WeaponScript.gunType.MACHINE_GUN:
                        xsd.gunTwoBullets = wm.allWeapons[3].machineGun.bulletsLeft;
                        xsd.gunTwoClips = wm.allWeapons[3].machineGun.clips;
                        break;
                    case WeaponScript.gunType.SHOTGUN:
                        xsd.gunTwoBullets = wm.allWeapons[3].ShotGun.bulletsLeft;
                        xsd.gunTwoClips = wm.allWeapons[3].ShotGun.clips;
                        break;
                }
        }
        xsd.kills = AiSpawner.Instance.kills;
        // An empty list starts a new one-entry list; if the list is missing, the catch does.
        try
        {
            if (SaveGameHandler.Instance.saves.XmlSaveDatas.Length != 0)
            {
                // The array is grown by copying into one that is one longer, so the new save
                // always ends up last.
                var x = new XmlSaveData[SaveGameHandler.Instance.saves.XmlSaveDatas.Length + 1];
                SaveGameHandler.Instance.saves.XmlSaveDatas.CopyTo(x, 0);
                x[SaveGameHandler.Instance.saves.XmlSaveDatas.Length] = xsd;
                SaveGameHandler.Instance.saves.XmlSaveDatas = x;
            }
            else
            {
                SaveGameHandler.Instance.saves.XmlSaveDatas = new XmlSaveData[1];
                SaveGameHandler.Instance.saves.XmlSaveDatas[0] = xsd;
            }
        }
        catch
        {
            SaveGameHandler.Instance.saves.XmlSaveDatas = new XmlSaveData[1];
            SaveGameHandler.Instance.saves.XmlSaveDatas[0] = xsd;
        }
        // Trims from the front so the newest 20 survive: with 23 entries the loop runs 3 times,
        // removing the three oldest.
        if (SaveGameHandler.Instance.saves.XmlSaveDatas.Length > 20)
        {
            var l = new List<XmlSaveData>(SaveGameHandler.Instance.saves.XmlSaveDatas);
            for(int i = SaveGameHandler.Instance.saves.XmlSaveDatas.Length - 20; i != 0; i--)
            {
                l.RemoveAt(0);
            } 
            SaveGameHandler.Instance.saves.XmlSaveDatas = l.ToArray();
        }
        // The list is already updated in memory; only the write to disk is delayed.
        StartCoroutine(save());
    }
    /// <summary>
    /// Waits one second in real time, which is not affected by Time.timeScale. It then overwrites
    /// the save file and shows the popup, and last stores a JSON copy under the "Saves" key. If the
    /// file write throws, the popup and the PlayerPrefs copy are skipped.
    /// </summary>
    IEnumerator save()
    {
        yield return new WaitForSecondsRealtime(1f);
        SaveGameHandler.Instance.saves.Save(System.IO.Path.Combine(Application.persistentDataPath, "Saves.data"));
        Feedback.ShowPopup("Game saved successfully!", 2f);
        PlayerPrefs.SetString("Saves", JsonUtility.ToJson(SaveGameHandler.Instance.saves));
    }
}
