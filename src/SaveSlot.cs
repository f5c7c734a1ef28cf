/*
 * One row in the save list. Feed shows a save's enemy type, game mode and time. Load copies the
 * entry into a new Save component on ConnectMenu's object, decoding the waves JSON and turning
 * weapon indices back into Weapon objects. It then sets ConnectMenu's mode and enemy type and
 * loads the saved level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveSlot : MonoBehaviour
{
    public XmlSaveData xsd;
    public Text enemy;
    public Text mod;
    public Text datetime;

    /// <summary>
    /// Resets the scale every frame, as the leaderboard rows do.
    /// </summary>
    void LateUpdate()
    {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void Feed()
    {
        // Any other enemy type leaves the label's text unchanged.
        switch (xsd.enemyType)
        {
            case "Humans":
                enemy.text = "Against humans";
                break;
            case "Zombies":
                enemy.text = "Against zombies";
                break;
            case "ImZombie":
                enemy.text = "Zombie vs humans";
                break;
        }
        mod.text = xsd.spGameMode;
        this.datetime.text = xsd.saveTime.ToString();
    }

    public void Load(int level)
    {
        ConnectMenu.instance.gameMode = xsd.spGameMode;
        // AddComponent runs Save.Awake at once, so Save.Instance already points to this new
        // component while it is filled.
        var s = ConnectMenu.instance.gameObject.AddComponent<Save>();
        s.aiToKill = xsd.aiToKill;
        s.currentWave = xsd.currentWave;
        s.enemyType = xsd.enemyType;
        s.gunOneBullets = xsd.gunOneBullets;
        s.gunOneClips = xsd.gunOneClips;
        s.gunTwoBullets = xsd.gunTwoBullets;
        s.gunTwoClips = xsd.gunTwoClips;
        s.killRemain = xsd.killRemain;
        s.levelName = xsd.levelName;
        s.waves = JsonUtility.FromJson<XmlSaveWavesContainer>(xsd.waves);
        // More than one index means the first three are read, plus a fourth if present: [4,0,7]
        // gives three weapons and [4,0,7,2] gives four. A single index gives a one-weapon loadout.
        if (xsd.loadout.Length > 1)
        {
            s.loadout = new List<Weapon>() {
            GameResources.instance.GameWeapons[xsd.loadout[0]],
            GameResources.instance.GameWeapons[xsd.loadout[1]],
            GameResources.instance.GameWeapons[xsd.loadout[2]]
        };
            if (xsd.loadout.Length > 3)
            {
                s.loadout.Add(GameResources.instance.GameWeapons[xsd.loadout[3]]);
            }
        }
        else
        {
            s.loadout = new List<Weapon>() { GameResources.instance.GameWeapons[xsd.loadout[0]] };
        }
        s.matchTimeInSeconds = xsd.matchTimeInSeconds;
        s.maxAi = xsd.maxAi;
        s.nadeCount = xsd.nadeCount;
        s.numberOfCollectibleObjectsToSpawn = xsd.numberOfCollectibleObjectsToSpawn;
        s.playerHealth = xsd.playerHealth;
        // Rebuilt from the float array, since that is the field GameSaver fills alongside
        // playerPos.
        s.playerPos = new Vector3(xsd.pos[0], xsd.pos[1], xsd.pos[2]);
        s.remainingObjects = xsd.remainingObjects;
        s.saveTime = xsd.saveTime;
        s.spanTime = xsd.spanTime;
        s.spGameMode = xsd.spGameMode;
        s.upgradePoints = xsd.upgradePoints;
        s.kills = xsd.kills;
        ConnectMenu.instance.enemyType = xsd.enemyType;
        // The popup lasts 10 seconds to cover the level load that follows.
        Feedback.ShowPopup("LOADING", 10f);
        Application.LoadLevel(s.levelName);
    }
}
