/*
 * Runs single-player enemy waves one at a time. Start takes the mode and limits from ConnectMenu,
 * then overrides them with a loaded save when there is one. Each frame Update shows the current
 * wave's message once and tops up live enemies to maxAi. It removes the wave only when all its
 * enemies have spawned and aiAlive is empty. This depends on AI removing itself from aiAlive when
 * it dies.
 */
using System;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;

/// <summary>
/// Spawns the single-player enemies wave by wave. The first wave in the list is the current one:
/// its numberToSpawn counts down as enemies appear, and once it is out and every enemy is dead it
/// is removed and the next one starts.
/// </summary>
public class AiSpawner : Singleton<AiSpawner>
{
    public enum AiSpawnerStates
    {
        SpFindObject,
        SpKillANumberOfZombies,
        SpTime,
        SpWave
    }

    [Serializable]
    public class WaveAi
    {
        public GameObject prefab;
        public int numberToSpawn;
    }

    [Serializable]
    public class Wave
    {
        public string msg;
        public List<WaveAi> Ai = new List<WaveAi>();
    }

    public AiSpawnerStates state;
    public string enemyType;
    public int maxAi;
    public int aiToKill;
    public int matchTimeInSeconds;
    public int kills;
    public int currentWave;
    /// <summary>
    /// Start of the match in whole seconds from DateTime.MinValue.
    /// </summary>
    public double refTime;
    public List<Wave> humanWaves = new List<Wave>();
    public List<Wave> zombieWaves = new List<Wave>();
    public List<GameObject> aiAlive = new List<GameObject>();
    public Transform[] spawnPoints;

    bool waveShown;

    /// <summary>
    /// A gameMode string not in the switch leaves state at its default, SpFindObject.
    /// </summary>
    void Start()
    {
        switch (ConnectMenu.instance.gameMode)
        {
            case "SpFind Object":
                state = AiSpawnerStates.SpFindObject;
                break;
            case "SpKill a number of zombies":
                state = AiSpawnerStates.SpKillANumberOfZombies;
                break;
            case "SpTime":
                state = AiSpawnerStates.SpTime;
                break;
            case "SpWave":
                state = AiSpawnerStates.SpWave;
                break;
        }
        enemyType = ConnectMenu.instance.enemyType;
        maxAi = ConnectMenu.instance.maxAi;
        aiToKill = ConnectMenu.instance.aiToKill;
        matchTimeInSeconds = ConnectMenu.instance.matchTimeInSeconds;
        // Whole seconds from DateTime.MinValue; subtracting a saved spanTime, such as 120, moves
        // the start 120 seconds earlier so elapsed time carries on from the save.
        refTime = Math.Round(DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds);
        if (Save.Instance)
        {
            kills = Save.Instance.kills;
            currentWave = Save.Instance.currentWave;
            aiToKill = Save.Instance.aiToKill;
            matchTimeInSeconds = Save.Instance.matchTimeInSeconds;
            maxAi = Save.Instance.maxAi;
            refTime -= Save.Instance.spanTime;
            if (Save.Instance.waves != null)
            {
                LoadWaves(Save.Instance.waves);
            }
        }
    }

    void Update()
    {
        var waves = Waves();
        if (waves.Count == 0)
        {
            return;
        }
        if (!waveShown)
        {
            Feedback.ShowPopup(waves[0].msg, 3f);
            waveShown = true;
        }
        bool waveOut = true;
        foreach (var ai in waves[0].Ai)
        {
            // With maxAi 3 and 8 to spawn, the first frame spawns 3 and leaves 5; later frames
            // fill in as deaths free room.
            while (ai.numberToSpawn > 0 && aiAlive.Count < maxAi)
            {
                // Random.Range with integers excludes the upper bound, so any spawn point can be
                // picked.
                var point = spawnPoints.Length > 0 ? spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)] : transform;
                aiAlive.Add(Instantiate(ai.prefab, point.position, point.rotation));
                ai.numberToSpawn--;
            }
            if (ai.numberToSpawn > 0)
            {
                waveOut = false;
            }
        }
        // Removing the wave clears waveShown, so the next frame shows the next wave's message;
        // once the list is empty, Update does nothing.
        if (waveOut && aiAlive.Count == 0)
        {
            waves.RemoveAt(0);
            currentWave++;
            waveShown = false;
        }
    }

    List<Wave> Waves()
    {
        // Only "Zombies" picks the zombie waves; any other enemy type uses the human ones.
        return enemyType == "Zombies" ? zombieWaves : humanWaves;
    }

    /// <summary>
    /// Rebuilds the waves of a saved match; the prefabs are found again by name among the
    /// scene's waves.
    /// </summary>
    void LoadWaves(XmlSaveWavesContainer saved)
    {
        // The prefab map has to be built before the list is cleared, since the scene's waves are
        // its only source; with duplicate names, the later prefab wins.
        var prefabs = new Dictionary<string, GameObject>();
        foreach (var wave in Waves())
        {
            foreach (var ai in wave.Ai)
            {
                prefabs[ai.prefab.name] = ai.prefab;
            }
        }
        var waves = Waves();
        waves.Clear();
        foreach (var xsw in saved.xsw)
        {
            var wave = new Wave { msg = xsw.msg };
            foreach (var json in xsw.Ai)
            {
                var xwa = JsonUtility.FromJson<XmlWaveAi>(json);
                // A saved prefab name missing from the scene's waves makes the lookup throw.
                wave.Ai.Add(new WaveAi { prefab = prefabs[xwa.prefab], numberToSpawn = xwa.numberToSpawn });
            }
            waves.Add(wave);
        }
    }
}
