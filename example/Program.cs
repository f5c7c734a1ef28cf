/*
 * Drives a short scripted single-player match without a window and prints what the game's code
 * did. It clears any Saves.data file from a temporary data folder, registers the two level
 * builders, builds the objects kept across levels and loads the level, in that order. After that,
 * each step of the script pokes the game through input or a menu call and then advances time with
 * Run. Run turns the player toward the nearest zombie every frame, and Report prints only what
 * changed since the frame before. The static fields carry that "last seen" state across every Run
 * call.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for a short single-player match: builds the scenes, runs the frame loop with
/// the player's input, and prints what the game's own code did.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per simulated frame; because t accumulates in float steps, Run(2f) runs about 100
    /// frames.
    /// </summary>
    const float Step = 0.02f;
    /// <summary>
    /// The popup text printed last, or empty while the popup is hidden, so that a message shown
    /// again after hiding is printed again.
    /// </summary>
    static string lastPopup = string.Empty;
    static int lastKills;
    static int lastPoints;
    /// <summary>
    /// FloatingText objects already printed, compared by reference, so each hit's text is printed
    /// once however many frames it lives.
    /// </summary>
    static System.Collections.Generic.HashSet<FloatingText> shown = new System.Collections.Generic.HashSet<FloatingText>();

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zombie-shooter-example");
        // The folder has to exist before File.Delete, which throws when the directory is missing
        // but does nothing when only the file is.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.Delete(Path.Combine(Application.persistentDataPath, "Saves.data"));
        Engine.RegisterLevel(Scene.Menu, () => { });
        // The menu level builds nothing; the game level is a single wave of 8 zombies.
        Engine.RegisterLevel(Scene.Level, () => Scene.SinglePlayerLevel(8));
        // AiSpawner.Start reads these settings from ConnectMenu.instance, so this must run before
        // LoadLevel; maxAi 3 lets at most 3 of the 8 zombies be alive at once.
        Scene.Persistent("SpWave", "Zombies", 3);
        Application.LoadLevel(Scene.Level);

        var player = GameObject.FindGameObjectWithTag("Player");
        var weapons = AmmoDisplay.instance.weaponManager;
        // Half a second lets Start run and the first batch of zombies spawn before anything is
        // printed.
        Run(0.5f, player);
        Console.WriteLine("Weapon in hand: " + weapons.SelectedWeapon.weaponName + ", zombies alive: " + AiSpawner.Instance.aiAlive.Count);

        Console.WriteLine("Holding the fire button for 2 seconds");
        CFInput.SetMouseButton(0, true);
        Run(2f, player);
        CFInput.SetMouseButton(0, false);
        Run(0.1f, player);
        var gun = weapons.SelectedWeapon.machineGun;
        // Counts bullets from full clips, with the clip in the gun counted as one more. For
        // example, 30 per clip with 5 default clips, 4 left and 12 bullets left gives 30 × 2 − 12
        // = 48.
        Console.WriteLine("Shots fired: " + (gun.bulletsPerClip * (gun.machineGunDefaultClips - gun.clips + 1) - gun.bulletsLeft));
        Console.WriteLine("Ammo: " + gun.bulletsLeft + " in the clip, " + gun.clips + " clips");

        Console.WriteLine("Buying ammo");
        // The ammo price is set to 100 in Scene.SinglePlayerLevel.
        SingleplayerBuyHpAndAmmoMenu.Instance.BuyAmmo();
        Run(0.1f, player);
        Console.WriteLine("Ammo: " + gun.bulletsLeft + " in the clip, " + gun.clips + " clips");

        Console.WriteLine("Buying grenades and throwing one");
        SingleplayerBuyHpAndAmmoMenu.Instance.BuyNades();
        Run(0.1f, player);
        CrossplatformNadeButtons.Instance.Throw();
        Run(1f, player);
        // The grenade count is read from the "Count" label that Scene puts under the button.
        Console.WriteLine("Grenades left: " + CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text);

        Console.WriteLine("Saving the game");
        UnityEngine.Object.FindObjectOfType<GameSaver>().SaveGame();
        Run(1.2f, player);
        string file = Path.Combine(Application.persistentDataPath, "Saves.data");
        Console.WriteLine("Save file: " + file + " (" + new FileInfo(file).Length + " bytes)");

        Application.LoadLevel(Scene.Menu);
        // A single frame lets the menu fill its saved-games list from the SaveGameHandler, which
        // was kept across the load.
        Engine.Frame(Step);
        Console.WriteLine("Saved games in the menu:");
        foreach (var slot in UnityEngine.Object.FindObjectsOfType<SaveSlot>())
        {
            Console.WriteLine("  " + slot.mod.text + ", " + slot.enemy.text + ", " + slot.datetime.text);
        }
    }

    /// <summary>
    /// Runs frames for the given time with the player turned toward the nearest zombie, and prints
    /// what changed.
    /// </summary>
    static void Run(float seconds, GameObject player)
    {
        for (float t = 0; t < seconds; t += Step)
        {
            GameObject nearest = null;
            // An empty list stands in when no spawner exists, so the loop just finds nothing.
            foreach (var zombie in AiSpawner.Instance ? AiSpawner.Instance.aiAlive : new System.Collections.Generic.List<GameObject>())
            {
                // The bare zombie check skips entries whose objects were destroyed; otherwise the
                // closest one to the player wins.
                if (zombie && (!nearest || Vector3.Distance(zombie.transform.position, player.transform.position) < Vector3.Distance(nearest.transform.position, player.transform.position)))
                {
                    nearest = zombie;
                }
            }
            if (nearest)
            {
                // 0.9 above the root aims inside the zombie's body box, which Scene.ZombiePrefab
                // places from y 0 to 1.6.
                player.transform.LookAt(nearest.transform.position + new Vector3(0f, 0.9f, 0f));
            }
            Engine.Frame(Step);
            // Report runs after each frame, so whatever that frame spawned or changed is seen at
            // once.
            Report();
        }
    }

    static void Report()
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<FloatingText>())
        {
            if (shown.Add(text))
            {
                Console.WriteLine("Hit, floating text: " + text.GetComponent<Text>().text);
            }
        }
        var popup = UnityEngine.Object.FindObjectOfType<Feedback>().message;
        // A message is printed when it appears or when its text changes while it is up.
        if (popup.gameObject.activeSelf && popup.text != lastPopup)
        {
            Console.WriteLine("Popup: " + popup.text);
        }
        lastPopup = popup.gameObject.activeSelf ? popup.text : string.Empty;
        // In the menu scene there is no spawner, so kills and points are not read there.
        if (!AiSpawner.Instance)
        {
            return;
        }
        if (AiSpawner.Instance.kills != lastKills)
        {
            Console.WriteLine("Kills: " + AiSpawner.Instance.kills);
            lastKills = AiSpawner.Instance.kills;
        }
        if (SinglePlayerGameManager.Instance.upgradePoints != lastPoints)
        {
            Console.WriteLine("Upgrade points: " + SinglePlayerGameManager.Instance.upgradePoints);
            lastPoints = SinglePlayerGameManager.Instance.upgradePoints;
        }
    }
}
