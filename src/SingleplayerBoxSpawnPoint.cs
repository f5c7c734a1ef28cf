/*
 * Spawns boxPrefab at this point's position and rotation when the mode set on this point matches
 * the mode string chosen in ConnectMenu. Otherwise the component disables itself. In "ImZombie"
 * nothing is spawned and the component stays enabled.
 */
using System;
using UnityEngine;

public class SingleplayerBoxSpawnPoint : MonoBehaviour
{
    public AiSpawner.AiSpawnerStates gameMode;
    public GameObject boxPrefab;

    void Start()
    {
        if (ConnectMenu.instance.enemyType != "ImZombie")
        {
            // Each enum value pairs with one exact menu string: a point set to SpTime spawns only
            // when gameMode is "SpTime".
            if ((    gameMode == AiSpawner.AiSpawnerStates.SpFindObject && ConnectMenu.instance.gameMode == "SpFind Object")
                || (gameMode == AiSpawner.AiSpawnerStates.SpKillANumberOfZombies && ConnectMenu.instance.gameMode == "SpKill a number of zombies")
                || (gameMode == AiSpawner.AiSpawnerStates.SpTime && ConnectMenu.instance.gameMode == "SpTime")
                || (gameMode == AiSpawner.AiSpawnerStates.SpWave && ConnectMenu.instance.gameMode == "SpWave")
                )
            {
                Instantiate(boxPrefab, transform.position, transform.rotation);
            }
            else
            {
                enabled = false;
            }
        }
    }
}
