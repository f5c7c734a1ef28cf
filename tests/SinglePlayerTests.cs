/*
 * Runs a single-player level through hits, rewards, player damage, the buy menu, zombie movement,
 * box spawn points and the spawner. Level sets the mode, enemy type and max AI and builds the
 * level. Zombie places an extra zombie at (0, 0, 10) and adds it to the spawner's aiAlive list.
 * Shoot fires bullets that are then moved for a single frame. Tests then read game manager points,
 * spawner counts and floating texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>Single-player match: hits and rewards, the player's damage, the buy menu, zombies, boxes and the spawner.</summary>
public class SinglePlayerTests : GameTest
{
    /// <summary>
    /// The single-player game manager singleton, which holds the upgrade points, the headshot flag,
    /// the game over state and the buy menu.
    /// </summary>
    static SinglePlayerGameManager Gm => SinglePlayerGameManager.Instance;
    static AiSpawner Spawner => AiSpawner.Instance;
    static string Popup => Object.FindObjectOfType<Feedback>().message.text;

    /// <summary>
    /// Persists the mode, the enemy type and maxAi, then builds a level with the given number of
    /// zombies. It runs 0.1 seconds so the level starts, and returns the object tagged "Player".
    /// </summary>
    static GameObject Level(string mode = "SpWave", int zombies = 0, int maxAi = 3)
    {
        Scene.Persistent(mode, "Zombies", maxAi);
        Scene.SinglePlayerLevel(zombies);
        Run(0.1f);
        return GameObject.FindGameObjectWithTag("Player");
    }

    static AI Zombie(int health, bool boss = false)
    {
        // The zombie stands ten units forward on the ground. Since it is added to aiAlive by hand,
        // spawner counts and kill removals include it.
        var z = Object.Instantiate(Scene.ZombiePrefab(), new Vector3(0f, 0f, 10f), Quaternion.identity);
        var ai = z.GetComponent<AI>();
        ai.health = health;
        ai.isBoss = boss;
        Spawner.aiAlive.Add(z);
        return ai;
    }

    /// <summary>
    /// All shots are created in the same frame and travel for one frame together, so two shots hit
    /// before the first kill is handled. byPlayer false makes the bullet count as fired by an AI.
    /// </summary>
    static void Shoot(Vector3 from, Vector3 dir, bool byPlayer = true, int shots = 1)
    {
        for (int i = 0; i < shots; i++)
        {
            var b = new GameObject("Bullet");
            b.transform.position = from;
            b.transform.rotation = Quaternion.LookRotation(dir);
            var bullet = b.AddComponent<Bullet>();
            bullet.firedByPlayer = byPlayer;
            bullet.doDamage = true;
        }
        Engine.Frame(0.02f);
    }

    /// <summary>
    /// Texts of all floating texts in the scene; the order is not relied on, and one test sorts it
    /// before comparing.
    /// </summary>
    static string[] Floaters => Object.FindObjectsOfType<FloatingText>().Select(f => f.GetComponent<Text>().text).ToArray();

    [Theory]
    [InlineData(false, 80, "+ $20")]
    [InlineData(true, 70, "+ $30")]
    public void ShotThatDoesNotKillDamagesReactsAndShowsOneFloater(bool head, int health, string text)
    {
        Level();
        var ai = Zombie(100);
        // Bullets leave z = 5 toward the zombie, at y = 1.8 for the head or 0.8 for the body. A
        // body hit takes 20 of 100 hp and a head hit 30, each with one matching floater. Points
        // stay 0 until a kill.
        Shoot(new Vector3(0f, head ? 1.8f : 0.8f, 5f), Vector3.forward);
        Assert.Equal(health, ai.health);
        Assert.True(ai.GetComponent<Animation>().IsPlaying("React"));
        Assert.Equal(new[] { text }, Floaters);
        Assert.Equal(0, Gm.upgradePoints);
        Assert.False(Gm.headshot);
        Assert.Single(Spawner.aiAlive);
    }

    [Theory]
    [InlineData(false, 20)]
    [InlineData(true, 30)]
    public void KillingShotPaysRewardOnceRemovesAndCountsKill(bool head, int health)
    {
        Level();
        var ai = Zombie(health);
        ai.KillReward = 40;
        ai.HeadshotReward = 90;
        // Two shots against 20 (body) or 30 (head) hp: the reward is still paid once, 40 or 90,
        // and a kill leaves no floaters.
        Shoot(new Vector3(0f, head ? 1.8f : 0.8f, 5f), Vector3.forward, shots: 2);
        Assert.Equal(head ? 90 : 40, Gm.upgradePoints);
        Assert.Equal(head, Gm.headshot);
        Assert.Equal(1, Spawner.kills);
        Assert.Empty(Spawner.aiAlive);
        Assert.Empty(Floaters);
        Assert.True(ai == null);
    }

    [Fact]
    public void BossHitsPayDamageIntoTheOnePointsValueAndShowAtMostThreeFloaters()
    {
        Level();
        var ai = Zombie(100, boss: true);
        // Four body shots of 20 take the boss from 100 to 20. 80 points must appear in both
        // _upgradePoints and upgradePoints, with only three floaters, tracked in the room menu's
        // floaters list.
        Shoot(new Vector3(0f, 0.8f, 5f), Vector3.forward, shots: 4);
        Assert.Equal(20, ai.health);
        Assert.Equal(80, Gm._upgradePoints);
        Assert.Equal(80, Gm.upgradePoints);
        Assert.Equal(3, Floaters.Length);
        Assert.Equal(3, RoomMultiplayerMenu.instance.floaters.Count);
    }

    [Theory]
    [InlineData(0f, 40, 1, new string[0])]
    [InlineData(3f, 0, 0, new[] { "+ $44", "+ $50" })]
    public void GrenadeDamagesByDistanceAndKills(float x, int points, int kills, string[] floaters)
    {
        Level();
        var ai = Zombie(100);
        ai.KillReward = 40;
        var explosion = new GameObject("Explosion");
        // At x = 0 the blast is on the zombie and kills it for the 40 kill reward with no
        // floaters. At x = 3 it survives and leaves the two floaters "+ $44" and "+ $50", with no
        // points paid.
        explosion.transform.position = new Vector3(x, 1.6f, 10f);
        explosion.AddComponent<ExplosionDamage>();
        Engine.Frame(0.02f);
        Assert.Equal(points, Gm.upgradePoints);
        Assert.Equal(kills, Spawner.kills);
        Assert.Equal(1 - kills, Spawner.aiAlive.Count);
        Assert.Equal(floaters, Floaters.OrderBy(f => f));
    }

    [Theory]
    [InlineData(100, 97, false)]
    [InlineData(3, 0, true)]
    public void AiBulletHurtsPlayerAndZeroHpEndsMatch(int hp, int left, bool over)
    {
        var player = Level().GetComponent<SinglePlayerDamage>();
        player.hp = hp;
        // An AI bullet from z = 5 flies back toward the player and takes 3 hp: 100 leaves 97, and
        // 3 leaves 0, which must end the match.
        Shoot(new Vector3(0f, 1f, 5f), Vector3.back, byPlayer: false);
        Assert.Equal(left, player.hp);
        Assert.Equal(over, Gm.gameOver);
    }

    [Theory]
    [InlineData("Hp", 150, false, 50, "You have brought full hp for $100")]
    [InlineData("Hp", 99, false, 99, "You need $100 to buy full hp.")]
    [InlineData("Hp", 150, true, 150, "You already have full hp")]
    [InlineData("Ammo", 100, false, 0, "You have brought full ammo for $100")]
    [InlineData("Ammo", 99, false, 99, "You need $100 to buy full ammo.")]
    [InlineData("Ammo", 150, true, 150, "Ammo full!")]
    [InlineData("Nades", 50, false, 0, "You brought 6 nades for $50")]
    [InlineData("Nades", 49, false, 49, "You need $50 to buy 6 nades.")]
    [InlineData("Nades", 150, true, 150, "You already have 6 nades!")]
    public void BuyMenuSpendsPointsOnlyWhenAffordableAndNeeded(string item, int points, bool full, int left, string popup)
    {
        var hp = Level().GetComponent<SinglePlayerDamage>();
        var buy = SingleplayerBuyHpAndAmmoMenu.Instance;
        buy.m_buySound = new AudioClip("Buy", 1f);
        var gun = AmmoDisplay.instance.weaponManager.SelectedWeapon.machineGun;
        var nades = AmmoDisplay.instance.weaponManager.allWeapons[1];
        var label = CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>();
        // full sets six grenades and marks a grenade as fired once. Otherwise hp 40, 7 bullets and
        // 1 clip leave every item short of full (100 hp, 30 bullets with 4 clips, 6 grenades).
        nades.grenadeLauncher.ammoCount = full ? 6 : 0;
        // The label is set to the grenade count by hand, since the last check expects it to match
        // the count after any purchase.
        label.text = nades.grenadeLauncher.ammoCount.ToString();
        nades.firedNadeOnce = full;
        if (!full)
        {
            hp.hp = 40;
            gun.bulletsLeft = 7;
            gun.clips = 1;
        }
        Gm.upgradePoints = points;
        if (item == "Hp") buy.BuyHp();
        else if (item == "Ammo") buy.BuyAmmo();
        else buy.BuyNades();
        Assert.Equal(popup, Popup);
        Assert.Equal(left, Gm.upgradePoints);
        // A purchase happened only if points fell, e.g. 150 to 50 for hp; only then must the buy
        // sound have played.
        bool bought = left < points;
        Assert.Equal(bought || full, item == "Hp" ? hp.hp == 100 : item == "Ammo" ? gun.bulletsLeft == 30 && gun.clips == 4 : nades.grenadeLauncher.ammoCount == 6);
        Assert.Equal(bought, AudioSource.played.Any(p => p.clip == buy.m_buySound));
        Assert.Equal(nades.grenadeLauncher.ammoCount.ToString(), label.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TabClosesBuyMenuUnlessGameOver(bool over)
    {
        Level();
        SingleplayerBuyHpAndAmmoMenu.Instance.ShowMenu();
        // The menu is opened first and the game over state set after. One frame with Tab down must
        // close it and restore firing and cursor lock, unless the game is over.
        Gm.gameOver = over;
        CFInput.SetKey(KeyCode.Tab, true);
        Engine.Frame(0.02f);
        Assert.Equal(over, Gm.buyMenu.activeSelf);
        Assert.Equal(!over, AmmoDisplay.instance.weaponManager.SelectedWeapon.canFire);
        Assert.Equal(!over, GameResources.instance.CursorLocked);
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(100f)]
    public void ZombieWalksTowardSampledNavmeshPointsWithWalkClip(float stoppingDistance)
    {
        Level();
        var ai = Zombie(100);
        var agent = ai.GetComponent<NavMeshAgent>();
        // With stopping distance 100 the zombie is already close enough, so it must not play Walk
        // and must have a new destination after 0.5 seconds. With 0 it walks toward a destination
        // at y = 0, 1 to 30 units away, and gets more than 1 unit closer.
        agent.stoppingDistance = stoppingDistance;
        var start = ai.transform.position;
        Run(0.1f);
        var dest = agent.destination;
        Run(0.5f);
        bool walks = stoppingDistance == 0f;
        Assert.Equal(0f, dest.y);
        Assert.InRange(Vector3.Distance(start, dest), 1f, 30f);
        Assert.Equal(walks, ai.GetComponent<Animation>().IsPlaying("Walk"));
        Assert.Equal(walks, agent.destination == dest);
        Assert.Equal(walks, Vector3.Distance(ai.transform.position, dest) < Vector3.Distance(start, dest) - 1f);
    }

    [Theory]
    [InlineData("SpFind Object", "Zombies", 0)]
    [InlineData("SpKill a number of zombies", "Zombies", 1)]
    [InlineData("SpTime", "Humans", 2)]
    [InlineData("SpWave", "Zombies", 3)]
    [InlineData("SpWave", "ImZombie", -1)]
    [InlineData("Wave", "Zombies", -1)]
    public void BoxSpawnsOnlyAtPointsOfChosenMode(string mode, string enemy, int at)
    {
        var menu = new GameObject("ConnectMenu").AddComponent<ConnectMenu>();
        menu.gameMode = mode;
        menu.enemyType = enemy;
        var box = Engine.Prefab("Box");
        // Four points ten units apart on x, whose mode is the state with index i. Only the point
        // matching the mode may spawn a box. "ImZombie" spawns none yet keeps all points enabled,
        // and "Wave" spawns none and disables all.
        var points = new SingleplayerBoxSpawnPoint[4];
        for (int i = 0; i < 4; i++)
        {
            points[i] = new GameObject("Point").AddComponent<SingleplayerBoxSpawnPoint>();
            points[i].transform.position = new Vector3(i * 10f, 0f, 0f);
            points[i].gameMode = (AiSpawner.AiSpawnerStates)i;
            points[i].boxPrefab = box;
        }
        Engine.Frame(0.02f);
        var boxes = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Box(Clone)").Select(t => t.position.x);
        Assert.Equal(at < 0 ? new float[0] : new[] { at * 10f }, boxes);
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i == at || enemy == "ImZombie"), points.Select(p => p.enabled));
    }

    [Theory]
    [InlineData("SpFind Object", AiSpawner.AiSpawnerStates.SpFindObject)]
    [InlineData("SpKill a number of zombies", AiSpawner.AiSpawnerStates.SpKillANumberOfZombies)]
    [InlineData("SpTime", AiSpawner.AiSpawnerStates.SpTime)]
    [InlineData("SpWave", AiSpawner.AiSpawnerStates.SpWave)]
    public void SpawnerTakesStateAndSettingsFromConnectMenu(string mode, AiSpawner.AiSpawnerStates state)
    {
        // A max AI of 7 is passed through Level, and the spawner must take it together with the
        // mode state and "Zombies".
        Level(mode, maxAi: 7);
        Assert.Equal(state, Spawner.state);
        Assert.Equal(7, Spawner.maxAi);
        Assert.Equal("Zombies", Spawner.enemyType);
    }

    [Fact]
    public void SpawnerKeepsAtMostMaxAiAliveAndStartsNextWaveWhenCleared()
    {
        // Three zombies but at most two alive, so two spawn and "Wave 1" is shown. The second
        // wave, with one zombie, is added before any kill.
        Level(zombies: 3, maxAi: 2);
        Assert.Equal(2, Spawner.aiAlive.Count);
        Assert.Equal("Wave 1", Popup);
        var next = new AiSpawner.Wave { msg = "Wave 2" };
        next.Ai.Add(new AiSpawner.WaveAi { prefab = Scene.ZombiePrefab(), numberToSpawn = 1 });
        Spawner.zombieWaves.Add(next);
        // Killing one lets the third zombie spawn within two frames, so two stay alive and the
        // wave index stays 0.
        Spawner.aiAlive[0].GetComponent<AI>().ApplyDamage(100);
        Run(0.04f);
        Assert.Equal(2, Spawner.aiAlive.Count);
        Assert.Equal(0, Spawner.currentWave);
        // Iterates over a copy, since kills remove entries from aiAlive, as the kill test shows.
        // Clearing the wave gives three kills, moves to wave index 1, spawns its one zombie and
        // shows "Wave 2".
        foreach (var z in Spawner.aiAlive.ToArray()) z.GetComponent<AI>().ApplyDamage(100);
        Run(0.04f);
        Assert.Equal(3, Spawner.kills);
        Assert.Equal(1, Spawner.currentWave);
        Assert.Single(Spawner.aiAlive);
        Assert.Equal("Wave 2", Popup);
    }
}
