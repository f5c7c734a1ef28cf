/*
 * Holds the values of one loaded save while its level loads. SaveSlot.Load adds it to
 * ConnectMenu's object and fills it, and Awake exposes it as Instance. Unity calls
 * OnLevelWasLoaded after each level loads, and when the loaded level is "Singleplayer menu" the
 * component destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Save : MonoBehaviour
{
    public static Save Instance;

    public string levelName;
    public string spGameMode;
    public string enemyType;
    public DateTime saveTime;
    public double spanTime;
    public int maxAi;
    public int kills;
    public List<Weapon> loadout;
    public int nadeCount;
    public int gunOneBullets;
    public int gunOneClips;
    public int gunTwoBullets;
    public int gunTwoClips;
    public Vector3 playerPos;
    public int playerHealth;
    public int upgradePoints;
    public int currentWave;
    public XmlSaveWavesContainer waves;
    public int numberOfCollectibleObjectsToSpawn;
    public int remainingObjects;
    public int matchTimeInSeconds;
    public int aiToKill;
    public int killRemain;

    void Awake()
    {
        Instance = this;
    }

    public void OnLevelWasLoaded(int level)
    {
        if(Application.loadedLevelName == "Singleplayer menu")
        {
            // Destroy(this) removes only this component, not the GameObject it sits on.
            Destroy(this);
        }
    }
}
