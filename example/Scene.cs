/*
 * Builds game objects in code in place of the game's scenes. Persistent makes the objects kept
 * across levels and must run before the level loads. SinglePlayerLevel is the level builder and
 * ends by calling Player. Where a component reads its fields in Awake, the object stays inactive
 * until those fields are set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scenes hold, as Unity would load them: the objects kept across
/// levels, the single-player level and the menu's saved-games list. Only the game's own classes and
/// the stand-in's engine objects are made here; none of the game's rules are.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The scene names that Program registers its level builders under and loads.
    /// </summary>
    public const string Level = "Singleplayer";
    public const string Menu = "LOGIN";

    /// <summary>
    /// Makes a named child under parent; the rest of this class builds its objects from it.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static Text Label(GameObject parent, string name, string text)
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Adds one clip of the given length per name to the Animation, keyed by that name, and returns
    /// the clips in name order; ZombiePrefab relies on this order when it indexes clips[0] and
    /// clips[2].
    /// </summary>
    static AnimationClip[] Clips(Animation animation, float length, params string[] names)
    {
        var clips = new List<AnimationClip>();
        foreach (var name in names)
        {
            var clip = new AnimationClip(name, length);
            animation.AddClip(clip, name);
            clips.Add(clip);
        }
        return clips.ToArray();
    }

    /// <summary>
    /// ConnectMenu, GameResources with 13 weapons (0 knife, 1 machine gun, 2 shotgun, 11 grenade,
    /// 12 zombie hands), Authentication, the popup and the saved-games list: all kept across levels.
    /// </summary>
    public static void Persistent(string gameMode, string enemyType, int maxAi)
    {
        // AiSpawner.Start copies the mode, enemy type and maxAi from here.
        var connect = new GameObject("ConnectMenu").AddComponent<ConnectMenu>();
        connect.gameMode = gameMode;
        connect.enemyType = enemyType;
        connect.maxAi = maxAi;

        var bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<Bullet>();
        var explosion = Engine.Prefab("Explosion");
        explosion.AddComponent<ExplosionDamage>();
        var nade = Engine.Prefab("GrenadeProjectile");
        // The grenade gets a small sphere collider, and its Projectile spawns the explosion
        // prefab.
        nade.AddComponent<SphereCollider>().radius = 0.1f;
        var projectile = nade.AddComponent<Projectile>();
        projectile.explosion = explosion;
        projectile.destroyDelay = 0.5f;
        projectile.objectsToDestroy = new GameObject[0];

        var resources = new GameObject("GameResources").AddComponent<GameResources>();
        // The index decides each weapon, and saves store indexes into this list. For example, i =
        // 2 gives "Shotgun" as SHOTGUN, i = 11 gives "Grenade" as GRENADE_LAUNCHER, and i = 5
        // gives "Gun5" as MACHINE_GUN.
        for (int i = 0; i < 13; i++)
        {
            string name = i == 0 ? "Knife" : i == 1 ? "AK47" : i == 2 ? "Shotgun" : i == 11 ? "Grenade" : i == 12 ? "ZombieHands" : "Gun" + i;
            var type = i == 11 ? WeaponScript.gunType.GRENADE_LAUNCHER : i == 2 ? WeaponScript.gunType.SHOTGUN : WeaponScript.gunType.MACHINE_GUN;
            resources.GameWeapons.Add(new Weapon { Name = name, Prefab = WeaponPrefab(name, type, bullet, nade.GetComponent<Rigidbody>()) });
        }

        new GameObject("Authentication").AddComponent<Authentication>();
        var popup = new GameObject("Popup");
        // Feedback.Awake reads message.gameObject, so the popup stays inactive until message is
        // set; turning it on then runs Awake, which hides the label.
        popup.SetActive(false);
        popup.AddComponent<Feedback>().message = Label(popup, "Message", string.Empty);
        popup.SetActive(true);

        var saveSlot = Engine.Prefab("SaveSlot");
        var slot = saveSlot.AddComponent<SaveSlot>();
        slot.enemy = Label(saveSlot, "Enemy", string.Empty);
        slot.mod = Label(saveSlot, "Mode", string.Empty);
        slot.datetime = Label(saveSlot, "Date", string.Empty);
        var saves = new GameObject("SaveGameHandler");
        var handler = saves.AddComponent<SaveGameHandler>();
        handler.RankingScrollRectContent = Child(saves, "Content").transform;
        handler.saveSlot = saveSlot;
        // The handler is kept across the load so the menu scene can list the saves.
        Object.DontDestroyOnLoad(saves);
    }

    /// <summary>
    /// Builds a weapon prefab whose animated model plays 0.2-second clips and whose muzzle sits one
    /// unit in front of its root; every weapon shares the same bullet and grenade body.
    /// </summary>
    public static GameObject WeaponPrefab(string name, WeaponScript.gunType type, GameObject bullet, Rigidbody nade)
    {
        var weapon = Engine.Prefab(name);
        var model = Child(weapon, "Model");
        Clips(model.AddComponent<Animation>(), 0.2f, "Idle", "Fire", "Reload", "TakeIn", "TakeOut", "Run");
        model.AddComponent<WeaponAnimation>();
        var muzzle = Child(weapon, "Muzzle");
        muzzle.transform.localPosition = new Vector3(0f, 0f, 1f);
        var script = weapon.AddComponent<WeaponScript>();
        script.weaponName = name;
        script.GunType = type;
        script.bullet = bullet;
        script.muzzle = muzzle.transform;
        script.grenadeLauncher.projectile = nade;
        return weapon;
    }

    /// <summary>
    /// An enemy root with AI, AiZombie, a NavMeshAgent, a "Blood"-tagged body and a "Head_jnt" head.
    /// </summary>
    public static GameObject ZombiePrefab()
    {
        var zombie = Engine.Prefab("Zombie");
        var animation = zombie.AddComponent<Animation>();
        // React is only on the Animation, for AI.React to play by name, while AiZombie is given
        // just Walk and Attack.
        var clips = Clips(animation, 1f, "Walk", "React", "Attack");
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<AI>();
        zombie.AddComponent<AiZombie>().clips = new[]
        {
            new Clip { name = "Walk", animationClip = clips[0], speed = 1f },
            new Clip { name = "Attack", animationClip = clips[2], speed = 1f }
        };
        var body = Child(zombie, "Body");
        body.tag = "Blood";
        var box = body.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.8f, 0f);
        // The body box spans y 0 to 1.6, and the 0.4 head box at 1.8 spans 1.6 to 2.0, so the head
        // sits right on top of the body.
        box.size = new Vector3(1f, 1.6f, 1f);
        var head = Child(zombie, "Head_jnt");
        head.tag = "Blood";
        head.transform.localPosition = new Vector3(0f, 1.8f, 0f);
        head.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        return zombie;
    }

    public static Canvas Canvas()
    {
        return new GameObject("Canvas").AddComponent<Canvas>();
    }

    /// <summary>
    /// The single-player level: the managers, one wave of zombies and the player.
    /// </summary>
    public static void SinglePlayerLevel(int zombies)
    {
        new GameObject("Audio").AddComponent<Audio>();
        var room = new GameObject("RoomMultiplayerMenu");
        // It is disabled before being activated so Awake still sets instance but Start, which
        // reads the network room, never runs.
        room.SetActive(false);
        room.AddComponent<PhotonView>();
        room.AddComponent<RoomMultiplayerMenu>().enabled = false;
        room.SetActive(true);

        var manager = new GameObject("SinglePlayerGameManager").AddComponent<SinglePlayerGameManager>();
        manager.canvas = Canvas();
        var floating = Engine.Prefab("FloatingText");
        floating.AddComponent<Text>();
        floating.AddComponent<FloatingText>();
        manager.floatingDamageTextPrefab = floating;
        manager.buyMenu = new GameObject("BuyMenu");
        var list = Child(Child(manager.buyMenu, "Panel"), "List");
        // Two rows, Health then Ammo, each with a blank Price label.
        for (int i = 0; i < 2; i++)
        {
            var row = Child(list, "Row" + i);
            Label(row, "Name", i == 0 ? "Health" : "Ammo");
            Label(row, "Price", string.Empty);
        }
        manager.buyMenu.SetActive(false);

        var spawner = new GameObject("AiSpawner").AddComponent<AiSpawner>();
        spawner.transform.position = new Vector3(0f, 0f, 12f);
        // With no spawn points, AiSpawner spawns each zombie at its own transform, 12 units in
        // front of the player's start.
        spawner.spawnPoints = new Transform[0];
        var wave = new AiSpawner.Wave { msg = "Wave 1" };
        wave.Ai.Add(new AiSpawner.WaveAi { prefab = ZombiePrefab(), numberToSpawn = zombies });
        spawner.zombieWaves.Add(wave);
        // The human list gets one empty wave; with enemyType "Zombies", only the zombie list is
        // used.
        spawner.humanWaves.Add(new AiSpawner.Wave { msg = "Wave 1" });

        new GameObject("GameSaver").AddComponent<GameSaver>();
        var nadeButton = new GameObject("NadeButton");
        nadeButton.AddComponent<CrossplatformNadeButtons>();
        Label(nadeButton, "Count", "0");
        var buy = new GameObject("BuyHpAndAmmo").AddComponent<SingleplayerBuyHpAndAmmoMenu>();
        // Prices in upgrade points; health and ammo cost 100, grenades 50.
        buy.m_costOfHp = 100;
        buy.m_costOfAmmo = 100;
        buy.m_costOfNades = 50;

        // The player is built last, after the managers it works with.
        Player();
    }

    /// <summary>
    /// The player root tagged "Player", with the camera and the weapon holder.
    /// </summary>
    public static GameObject Player()
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<SinglePlayerDamage>();
        // RequireComponent on FPScontroller makes Unity add the CharacterController it moves.
        player.AddComponent<FPScontroller>();
        player.AddComponent<FPSinput>();
        player.AddComponent<WeaponPickUp>();
        var camera = Child(player, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var display = player.AddComponent<AmmoDisplay>();
        // Two labels for the guns in weapon slots 2 and 3.
        display.gunNames = new[] { Label(player, "GunOne", string.Empty), Label(player, "GunTwo", string.Empty) };
        var holder = Child(camera, "WeaponHolder");
        // Program reads the weapons through AmmoDisplay.instance.weaponManager, which is set here.
        display.weaponManager = holder.AddComponent<WeaponManager>();
        holder.AddComponent<WeaponCrosshair>();
        player.transform.position = new Vector3(0f, 1f, 0f);
        return player;
    }
}
