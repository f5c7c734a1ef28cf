/*
 * Runs multiplayer gameplay against an offline Photon room, with every test building its scene by
 * hand. Room opens the room and signs the local player in, Match adds the match objects and the
 * local player and stores them in the player and menu fields, and Wave, Other and Shoot build on
 * that state, so Match must run before them. Run, from the GameTest base class, advances frames of
 * 0.02 seconds. Each test then reads points, health, ammo, kill counters and popup text to check
 * the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Multiplayer in an offline Photon room: buy menus, online AI, hits on players and vehicles.
/// </summary>
public class MultiplayerTests : GameTest
{
    /// <summary>
    /// The local player built by Match; Shoot aims and fires through it, so it is null until Match
    /// has run.
    /// </summary>
    GameObject player;
    /// <summary>
    /// The room menu created by Match; tests read its buy menus, weapon grid, floating texts and
    /// Player from it.
    /// </summary>
    RoomMultiplayerMenu menu;

    /// <summary>
    /// Text of the first Feedback object found in the scene, which is where purchase, kill and
    /// error messages are checked.
    /// </summary>
    static string Popup => Object.FindObjectOfType<Feedback>().message.text;
    /// <summary>
    /// The in-game interface singleton, which holds the upgrade points, their label and the
    /// headshot flag.
    /// </summary>
    static IngameInterface Ui => IngameInterface.instance;
    /// <summary>
    /// The weapon manager of the player's AmmoDisplay; it exists only after Match has made the
    /// player.
    /// </summary>
    static WeaponManager Weapons => AmmoDisplay.instance.weaponManager;
    /// <summary>
    /// Ten units forward and one up from the origin; shots and enemies are placed here so the
    /// player, whom Match puts at (0, 1, 0), can aim straight at it.
    /// </summary>
    static readonly Vector3 Ahead = new Vector3(0, 1, 10);

    /// <summary>
    /// Creates a deactivated object, so components can be added and their fields set before
    /// activation; in Unity, components on an inactive object get no Awake or OnEnable until it is
    /// activated.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void Room(string mode)
    {
        // The room's GameMode property selects the rules under test. The local player is "Ann" on
        // team "Humans" with Kills at 0, which the kill tests later expect to reach 1.
        PhotonNetwork.CreateOfflineRoom(new Hashtable { { "GameMode", mode } }, "Ann", new Hashtable { { "TeamName", "Humans" }, { "Kills", 0 } });
        // Signs in an account named "Ann" with an empty dictionary, so XP and kill counts from the
        // tests have an account to land on.
        AccountService.signedIn = AccountService.Register("Ann", new Dictionary<string, int>());
    }

    void Match(string mode)
    {
        Room(mode);
        // Passes the mode, the enemy type "Zombies" and 3 to the scene's persistent settings.
        Scene.Persistent(mode, "Zombies", 3);
        var w = GameResources.instance.GameWeapons;
        // The loadout holds three weapons from the game list; OnlinePlayerTakesItsGun expects the
        // AK47 at allWeapons[2] to be selected, with grenades at allWeapons[1].
        ConnectMenu.instance.Loadout = new List<Weapon> { w[0], w[11], w[1] };
        new GameObject("Audio").AddComponent<Audio>();
        new GameObject("Vehicles").AddComponent<VehicleDetector>();
        // The grenade button's "Count" label starts at "0". Tests later expect "3" on it, the
        // value set once the player takes its weapons.
        Scene.Label(new GameObject("Nade").AddComponent<CrossplatformNadeButtons>().gameObject, "Count", "0");
        var ui = Inactive("UI");
        // The interface is added while its object is inactive, so upgradePointsText is set before
        // the interface first runs.
        ui.AddComponent<IngameInterface>().upgradePointsText = Scene.Label(ui, "Points", "");
        ui.SetActive(true);
        var room = new GameObject("Room");
        room.AddComponent<PhotonView>();
        menu = room.AddComponent<RoomMultiplayerMenu>();
        menu.canvas = Scene.Canvas();
        var text = Engine.Prefab("Floating");
        text.AddComponent<Text>();
        text.AddComponent<FloatingText>();
        menu.floatingDamageTextPrefab = text;
        menu.buyMenu = new GameObject("BuyMenu");
        // Two rows, each with a Name and a Price label, under BuyMenu/Panel/List. Taken depth
        // first, their Texts are Name, Price, Name, Price, so index 3 in the buy test is the
        // second row's price.
        var list = Scene.Child(Scene.Child(menu.buyMenu, "Panel"), "List");
        for (int i = 0; i < 2; i++)
        {
            var row = Scene.Child(list, "Row");
            Scene.Label(row, "Name", "");
            Scene.Label(row, "Price", "");
        }
        menu.buyGunMenu = Inactive("GunMenu");
        menu.weaponsAvailableGrid = Inactive("Grid");
        // The player stays inactive until every component, the main camera and the weapon holder
        // are in place. It is then raised to y = 1 and activated last, so all its components start
        // together.
        player = Inactive("Player");
        player.tag = "Player";
        player.AddComponent<PlayerDamage>();
        player.AddComponent<PhotonView>();
        player.AddComponent<PlayerNetworkController>().characterAnimation = player.AddComponent<CharacterAnimation>();
        player.AddComponent<CharacterController>();
        player.AddComponent<FPSinput>();
        var cam = Scene.Child(player, "Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        player.AddComponent<AmmoDisplay>().weaponManager = Scene.Child(cam, "Holder").AddComponent<WeaponManager>();
        player.transform.position = Vector3.up;
        player.SetActive(true);
    }

    /// <summary>
    /// Spawns one online enemy through a wave manager and returns it. walk sets both the
    /// NavMeshAgent speed and the walk clip speed, health its hit points, and guns picks ranged
    /// attack with a stopping distance of 5 instead of 1.5. A box head collider sits at y = 1.8,
    /// which the headshot tests aim at.
    /// </summary>
    static MultiplayerAi Wave(float walk, int health, bool guns = false)
    {
        var ai = Engine.Prefab("Zombie");
        var anim = ai.AddComponent<Animation>();
        // Creates a clip of 0.5 seconds and registers it on the enemy's Animation under the same
        // name, so the enemy's clip lists and the Animation refer to the same clips.
        AnimationClip C(string n)
        {
            var c = new AnimationClip(n, 0.5f);
            anim.AddClip(c, n);
            return c;
        }
        var m = ai.AddComponent<MultiplayerAi>();
        var agent = ai.GetComponent<NavMeshAgent>();
        agent.stoppingDistance = guns ? 5 : 1.5f;
        agent.speed = walk;
        m.health = health;
        m.damage = 25;
        m.usesGuns = guns;
        m.killHeadshotMoneyReward = 150;
        m.killHeadshotXpReward = 15;
        m.walkClips = new[] { new WalkClip { name = "Walk", animationClip = C("Walk"), speed = 1, walkSpeed = walk } };
        m.attackClips = new[] { new AttackClip { name = "Attack", animationClip = C("Attack"), speed = 1, secondsToDoAttack = 0.3f } };
        m.clips = new[] { new Clip { name = "React", animationClip = C("React"), speed = 1 }, new Clip { name = "Reload", animationClip = C("Reload"), speed = 1 } };
        m.attackSounds = m.aggroSounds = new[] { new AudioClip("Roar", 0.5f) };
        m.ragdoll = Engine.Prefab("Ragdoll");
        // Both prefabs are registered by name: the wave manager instantiates "Zombie" through
        // aiPrefabName, and killed enemies leave "Ragdoll(Clone)" objects behind.
        PhotonNetwork.RegisterPrefab("Ragdoll", m.ragdoll);
        PhotonNetwork.RegisterPrefab("Zombie", ai);
        Scene.Child(ai, "Body").AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var head = Scene.Child(ai, "Head_jnt");
        head.transform.localPosition = new Vector3(0, 1.8f, 0);
        head.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
        var gun = Scene.Child(ai, "Gun").AddComponent<WeaponSync>();
        gun.firePoint = gun.transform;
        gun.transform.localPosition = new Vector3(0, 0.5f, 0);
        // Enemy guns fire the same bullet as the second game weapon.
        gun.bullet = GameResources.instance.GameWeapons[1].Prefab.GetComponent<WeaponScript>().bullet;
        var waves = Inactive("Waves");
        var manager = waves.AddComponent<MultiplayerWaveManager>();
        manager.aiPrefabName = "Zombie";
        manager.numberToSpawn = 1;
        // The wave object is placed at Ahead and spawns one enemy. One frame of 0.02 seconds is
        // enough for aiAlive[0] to exist when it is read below.
        waves.transform.position = Ahead;
        waves.SetActive(true);
        Engine.Frame(0.02f);
        return manager.aiAlive[0].GetComponent<MultiplayerAi>();
    }

    /// <summary>
    /// Places another player's PlayerDamage at the given point. Its PhotonView has isMine false, so
    /// it counts as a remote player, and it starts with SpawnProtection. A child "Body" collider
    /// sits one unit forward of the root collider.
    /// </summary>
    static PlayerDamage Other(Vector3 at)
    {
        var o = Inactive("Other");
        var damage = o.AddComponent<PlayerDamage>();
        o.AddComponent<PlayerNetworkController>();
        o.AddComponent<PhotonView>().isMine = false;
        o.AddComponent<SpawnProtection>();
        o.AddComponent<BoxCollider>();
        var body = Scene.Child(o, "Body");
        body.AddComponent<BoxCollider>();
        body.transform.localPosition = Vector3.forward;
        o.transform.position = at;
        o.SetActive(true);
        return damage;
    }

    /// <summary>
    /// Each shot faces the player toward the target, holds the left mouse button for one frame and
    /// releases it, then runs 0.1 seconds (five frames), so one shot takes six frames.
    /// </summary>
    void Shoot(Vector3 at, int shots)
    {
        player.transform.LookAt(at);
        for (int i = 0; i < shots; i++)
        {
            CFInput.SetMouseButton(0, true);
            Engine.Frame(0.02f);
            CFInput.SetMouseButton(0, false);
            Run(0.1f);
        }
    }

    /// <summary>Hp, ammo and nades are bought only with enough points and when not already full.</summary>
    [Theory]
    [InlineData(0, 100, "full hp.", "You have brought full hp for $100", "You already have full hp", "100 3 0")]
    [InlineData(1, 80, "full ammo.", "You have brought full ammo for $80", "Ammo full!", "40 30 3")]
    [InlineData(2, 50, "6 nades.", "You brought 6 nades for $50", "You already have 6 nades!", "40 3 6")]
    public void BuyingSpendsPointsOnlyWhenAffordableAndNeeded(int item, int cost, string need, string bought, string full, string after)
    {
        Match("WaveZombies");
        var buy = new GameObject("Shop").AddComponent<MultiplayerBuyAmmoAndHp>();
        buy.m_costOfHp = 100;
        buy.m_costOfAmmo = 80;
        buy.m_costOfNades = 50;
        // Lets the shop and player start up for five frames before their state is changed.
        Run(0.1f);
        var hp = player.GetComponent<PlayerDamage>();
        hp.currentHp = 40;
        // The state read by State is the player's hp, the bullets left in weapon 2 and the grenade
        // count of weapon 1, so "40 3 0" is the starting state.
        Weapons.allWeapons[2].machineGun.bulletsLeft = 3;
        string State() => hp.currentHp + " " + Weapons.allWeapons[2].machineGun.bulletsLeft + " " + Weapons.allWeapons[1].grenadeLauncher.ammoCount;
        var act = new System.Action[] { buy.BuyHp, buy.BuyAmmo, buy.BuyNades }[item];
        // One point short of the price, so the first call must fail and leave the state and the
        // grenade label unchanged.
        Ui.upgradePoints = cost - 1;
        act();
        Assert.Equal("You need $" + cost + " to buy " + need, Popup);
        Assert.Equal("40 3 0", State());
        Assert.Equal("3", CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text);
        // Twice the price, e.g. 200 for hp: the purchase takes 100 and leaves 100, which is also
        // the value the label and the later check expect.
        Ui.upgradePoints = cost * 2;
        act();
        Assert.Equal(bought, Popup);
        Assert.Equal(after, State());
        Assert.Equal("Upgrade points: " + cost, Ui.upgradePointsText.text);
        // A third call, after the item is full, shows the full message and keeps the points at the
        // price.
        act();
        Assert.Equal(full, Popup);
        Assert.Equal(cost, Ui.upgradePoints);
        Assert.Equal("$80", menu.buyMenu.GetComponentsInChildren<Text>()[3].text);
    }

    /// <summary>The online player hands itself to the room and to the wave's humans; another player's joins only the humans.</summary>
    [Fact]
    public void OnlinePlayerJoinsTheRoom()
    {
        // The humans manager is created before Match, so it already exists when the player object
        // activates at the end of Match.
        var humans = new GameObject("Humans").AddComponent<WaveHumanSpectatorManager>();
        Match("WaveZombies");
        var other = Other(Ahead);
        Assert.Same(player, menu.Player);
        Assert.Equal(new[] { player, other.gameObject }, humans.players);
    }

    /// <summary>The gun menu stops the gun and frees the cursor while shown.</summary>
    [Fact]
    public void GunMenuStopsFiringWhileShown()
    {
        Match("DM");
        var shop = new GameObject("GunShop").AddComponent<MultiplayerBuyGunMenu>();
        Run(0.1f);
        var gun = Weapons.SelectedWeapon.machineGun;
        // While the menu is shown, one shot must spend no bullet and the cursor must be unlocked.
        // After HideMenu, one shot spends one bullet of the 30, leaving 29, and the cursor is
        // locked again.
        shop.ShowMenu();
        Shoot(Ahead, 1);
        Assert.True(menu.buyGunMenu.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(30, gun.bulletsLeft);
        shop.HideMenu();
        Shoot(Ahead, 1);
        Assert.False(menu.buyGunMenu.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(29, gun.bulletsLeft);
    }

    /// <summary>An online enemy spawned by the wave chases the player to its range and hurts it, by hand or gun, on either side of the map.</summary>
    [Theory]
    [InlineData(false, 75)]
    [InlineData(true, 70)]
    public void EnemyChasesAndHurtsThePlayer(bool guns, int hp)
    {
        Match("WaveZombies");
        // Player and enemy start six units apart on x and two on z, on opposite sides of the
        // origin. The enemy is moved there after Wave has spawned it at Ahead.
        player.transform.position = new Vector3(-3, 1, 0);
        var ai = Wave(5, 100, guns);
        ai.transform.position = new Vector3(3, 1, 2);
        // 1.6 seconds is 80 frames of 0.02. The enemy must then be attacking, within two decimal
        // places of its stopping distance (1.5 or 5), with the player at 75 hp by hand or 70 by
        // gun.
        Run(1.6f);
        Assert.Equal(States.Attack, ai.state);
        Assert.Equal(guns ? 5 : 1.5f, Vector3.Distance(ai.transform.position, player.transform.position), 2);
        Assert.Equal(hp, player.GetComponent<PlayerDamage>().currentHp);
    }

    /// <summary>Shooting an online enemy dead pays money and XP, counts the kill and leaves a ragdoll.</summary>
    [Theory]
    [InlineData(false, 120, 10)]
    [InlineData(true, 180, 15)]
    public void BulletsKillingAnEnemyPayTheShooter(bool head, int points, int xp)
    {
        Match("WaveZombies");
        // Speed 0 keeps the enemy at Ahead, where the ragdoll is expected to appear. Two shots
        // kill its 40 hp.
        var ai = Wave(0, 40);
        Run(0.1f);
        // A head shot aims 1.8 higher, at the head collider's height, and must pay 180 points and
        // 15 XP; a body shot pays 120 points and 10 XP.
        Shoot(Ahead + Vector3.up * (head ? 1.8f : 0), 2);
        Assert.False(ai);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Ragdoll(Clone)" && t.position == Ahead);
        Assert.Empty(MultiplayerWaveManager.instance.aiAlive);
        Assert.Equal(points, Ui.upgradePoints);
        Assert.Equal("Upgrade points: " + points, Ui.upgradePointsText.text);
        Assert.Equal(head, Ui.headshot);
        Assert.Equal(xp, Authentication.instance.MyAccount.exp);
        Assert.Equal(1, PhotonNetwork.player.customProperties["Kills"]);
        Assert.Equal("Ann killed an enemy", Popup);
    }

    /// <summary>An explosion pays the damage dealt to an online enemy, or the kill reward.</summary>
    [Theory]
    [InlineData(50, 100, 1)]
    [InlineData(100, 50, 0)]
    public void ExplosionPaysForHitsOnEnemies(int health, int points, int kills)
    {
        Match("WaveZombies");
        var ai = Wave(0, health);
        // The explosion is 1.5 units behind the enemy and its radius is 2. An enemy at 50 hp dies,
        // paying 100 and counting one kill. One at 100 hp survives, pays 50 and leaves one
        // floating text.
        var boom = new GameObject("Boom").AddComponent<ExplosionDamage>();
        boom.explosionRadius = 2;
        boom.transform.position = new Vector3(0, 1, 11.5f);
        Run(0.1f);
        Assert.Equal(points, Ui.upgradePoints);
        Assert.Equal("Upgrade points: " + points, Ui.upgradePointsText.text);
        Assert.Equal(kills, PhotonNetwork.player.customProperties["Kills"]);
        Assert.Equal(kills, Authentication.instance.MyAccount.kills);
        Assert.Equal(1 - kills, menu.floaters.Count);
        Assert.Equal(kills == 0, (bool)ai);
    }

    /// <summary>The object mover places its object at a spawn point in "WaveZombies" only.</summary>
    [Theory]
    [InlineData("WaveZombies", 5)]
    [InlineData("DM", 0)]
    public void ObjectMoverMovesOnlyInWaveZombies(string mode, float x)
    {
        // Only the room is opened, without Match, since the mover needs nothing else. The box is
        // expected at the spawn's x = 5 in "WaveZombies" and left at 0 in "DM".
        Room(mode);
        var box = new GameObject("Box");
        var go = Inactive("Mover");
        var mover = go.AddComponent<MultiplayerObjectMover>();
        mover.obj = box;
        mover.spawns.Add(new GameObject("Spawn").transform);
        mover.spawns[0].position = new Vector3(5, 0, 5);
        go.SetActive(true);
        Assert.Equal(x, box.transform.position.x);
    }

    /// <summary>Over many starts the object mover picks each spawn point, the last one too.</summary>
    [Fact]
    public void ObjectMoverPicksTheLastSpawnPointToo()
    {
        Room("WaveZombies");
        var seen = new HashSet<float>();
        // Thirty fresh movers, each with spawns at x = 0 and x = 1. Both x values must be seen
        // across the 30 starts.
        for (int i = 0; i < 30; i++)
        {
            var go = Inactive("Mover");
            var mover = go.AddComponent<MultiplayerObjectMover>();
            // The mover moves its own object, so the object's x after activation shows which spawn
            // was picked.
            mover.obj = go;
            for (int x = 0; x < 2; x++)
            {
                mover.spawns.Add(new GameObject("Spawn").transform);
                mover.spawns[x].position = new Vector3(x, 0, 0);
            }
            go.SetActive(true);
            seen.Add(go.transform.position.x);
        }
        Assert.Equal(2, seen.Count);
    }

    /// <summary>Bullets damage an occupied enemy vehicle (any team in "DM"), not an empty, own-team or own one.</summary>
    [Theory]
    [InlineData("WaveZombies", "Reds", 1, 980)]
    [InlineData("WaveZombies", "Humans", 1, 1000)]
    [InlineData("DM", "Humans", 1, 980)]
    [InlineData("WaveZombies", "Reds", 0, 1000)]
    [InlineData("WaveZombies", "Reds", 2, 1000)]
    public void BulletDamagesOnlyOccupiedEnemyVehicles(string mode, string team, int inside, float health)
    {
        Match(mode);
        var car = Inactive("Car");
        var v = car.AddComponent<VehicleBehaviour>();
        v.teamName = team;
        // inside 0 leaves the vehicle empty, 1 puts a separate driver in it, and 2 puts the local
        // player in it.
        v.PlayerInside = inside == 0 ? null : inside == 1 ? new GameObject("Driver") : player;
        var damage = car.AddComponent<VehicleDamage>();
        Scene.Child(car, "Hull").AddComponent<BoxCollider>().size = Vector3.one * 2;
        car.transform.position = Ahead;
        car.SetActive(true);
        Run(0.1f);
        Shoot(Ahead, 1);
        // A hit takes 20 of the 1000 health and shows "+ $20". When no damage is dealt no
        // FloatingText exists, so the null-conditional gives null.
        Assert.Equal(health, damage.health);
        Assert.Equal(health < 1000 ? "+ $20" : null, Object.FindObjectOfType<FloatingText>()?.GetComponent<Text>().text);
    }

    /// <summary>Explosions hurt other players in "DM" only; bullets hurt them outside "WaveZombies" and end spawn protection.</summary>
    [Theory]
    [InlineData("DM", false, 40)]
    [InlineData("WaveZombies", false, 100)]
    [InlineData("DM", true, 80)]
    [InlineData("WaveZombies", true, 100)]
    public void OtherPlayersAreHurtByMode(string mode, bool bullet, int hp)
    {
        Match(mode);
        // A bullet target stands at Ahead. An explosion target stands at x = 20, and the blast
        // goes off at x = 17.5, 2.5 units from its root, while the shooter at the origin stays at
        // 100 hp.
        var other = Other(bullet ? Ahead : new Vector3(20, 1, 0));
        Run(0.1f);
        if (bullet)
            Shoot(Ahead, 1);
        else
            new GameObject("Boom").AddComponent<ExplosionDamage>().transform.position = new Vector3(17.5f, 1, 0);
        Run(0.1f);
        Assert.Equal(hp, other.currentHp);
        // After a bullet hit, spawn protection must be off; after an explosion, it must still be
        // on.
        Assert.Equal(!bullet, other.GetComponent<SpawnProtection>().isProtected);
        Assert.Equal(100, player.GetComponent<PlayerDamage>().currentHp);
    }

    /// <summary>The online player takes its gun, shows it on its model and hides it in vehicles.</summary>
    [Theory]
    [InlineData("WaveZombies", 0)]
    [InlineData("DM", 3)]
    public void OnlinePlayerTakesItsGun(string mode, int nades)
    {
        Match(mode);
        Run(0.1f);
        Assert.Same(Weapons.allWeapons[2], Weapons.SelectedWeapon);
        Assert.Equal("AK47", player.GetComponent<CharacterAnimation>().activeWeapon);
        Assert.Equal(new[] { Weapons.allWeapons[2].gameObject }, VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle);
        Assert.True(menu.weaponsAvailableGrid.activeSelf);
        Assert.Equal("3", CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text);
        // The grenade label reads "3" in both modes, while the grenade launcher holds 0 in
        // "WaveZombies" and 3 in "DM".
        Assert.Equal(nades, Weapons.allWeapons[1].grenadeLauncher.ammoCount);
    }

    /// <summary>A networked object is destroyed by its owner after its lifetime.</summary>
    [Fact]
    public void NetworkObjectIsDestroyedAfterItsLifetime()
    {
        Room("DM");
        var go = Inactive("Impact");
        go.AddComponent<PhotonView>();
        go.AddComponent<WaitForDestroy>().lifeTime = 1;
        go.SetActive(true);
        // At 0.9 seconds (45 frames) the object must still exist. After 0.2 seconds more, past its
        // lifetime of 1, it must be gone.
        Run(0.9f);
        Assert.True(go);
        Run(0.2f);
        Assert.False(go);
    }
}
