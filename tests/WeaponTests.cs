using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's weapons: loadout, switching, firing, grenades, crosshair, scope, pickup, flashlight.
/// </summary>
public class WeaponTests : GameTest, System.IDisposable
{
    readonly System.IO.StringWriter log = new System.IO.StringWriter();
    readonly System.IO.TextWriter console = System.Console.Out;

    public WeaponTests()
    {
        System.Console.SetOut(log);
    }

    /// <summary>No script threw inside the frame loop (the engine logs and goes on).</summary>
    public void Dispose()
    {
        System.Console.SetOut(console);
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    static WeaponManager Level(int[] loadout = null, GameObject extra = null)
    {
        Scene.Persistent("SpWave", "Zombies", 0);
        if (extra)
        {
            GameResources.instance.GameWeapons[3] = new Weapon { Name = extra.name, Prefab = extra };
        }
        if (loadout != null)
        {
            var save = ConnectMenu.instance.gameObject.AddComponent<Save>();
            save.enemyType = "Zombies";
            save.playerHealth = 100;
            save.loadout = loadout.Select(i => GameResources.instance.GameWeapons[i]).ToList();
            save.gunOneBullets = save.gunTwoBullets = 1;
            save.gunOneClips = save.gunTwoClips = 4;
        }
        Scene.SinglePlayerLevel(0);
        Run(0.1f);
        return AmmoDisplay.instance.weaponManager;
    }

    static void Press(KeyCode key)
    {
        CFInput.SetKey(key, true);
        Run(0.1f);
        CFInput.SetKey(key, false);
    }

    static void Scroll(float delta)
    {
        CFInput.SetAxis("Mouse ScrollWheel", delta);
        Run(0.6f);
    }

    static int Shots()
    {
        return Object.FindObjectsOfType<Bullet>().Count(b => b.firedByPlayer && b.doDamage);
    }

    static float Spread()
    {
        var arm = GUI.drawn.FirstOrDefault(d => d.kind == "Box" && d.rect.height == 1 && d.rect.x > Screen.width / 2);
        return arm == null ? -1 : 2 * arm.rect.x - Screen.width;
    }

    static bool Playing(WeaponScript weapon, string clip)
    {
        return weapon.GetComponentInChildren<Animation>().IsPlaying(clip);
    }

    /// <summary>A sniper rifle with SniperAnimation on its model and SniperScope hiding its arms.</summary>
    static GameObject Sniper()
    {
        var prefab = Engine.Prefab("Sniper");
        var model = Scene.Child(prefab, "Model");
        var animation = model.AddComponent<Animation>();
        foreach (var clip in new[] { "Idle", "Fire", "Reload_1_3", "Reload_2_3", "Reload_3_3", "TakeIn", "TakeOut" })
        {
            animation.AddClip(new AnimationClip(clip, 0.2f), clip);
        }
        model.AddComponent<SniperAnimation>();
        var bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<Bullet>();
        var weapon = prefab.AddComponent<WeaponScript>();
        weapon.weaponName = "Sniper";
        weapon.singleFire = true;
        weapon.bullet = bullet;
        weapon.muzzle = Scene.Child(prefab, "Muzzle").transform;
        var scope = prefab.AddComponent<SniperScope>();
        scope.scopeTexture = new Texture2D(1, 1);
        scope.objectsToDeactivate = new[] { Scene.Child(prefab, "Arms") };
        return prefab;
    }

    /// <summary>The default loadout is knife, grenade and gun, and the gun in slot 2 is taken first.</summary>
    [Fact]
    public void DefaultLoadoutTakesTheGunInSlotTwo()
    {
        var weapons = Level();
        Assert.Equal(new[] { "Knife", "Grenade", "AK47" }, weapons.allWeapons.Select(w => w.weaponName));
        Assert.Equal(2, weapons.index);
        Assert.Same(weapons.allWeapons[2], weapons.SelectedWeapon);
        Assert.True(Playing(weapons.SelectedWeapon, "TakeIn"));
        Assert.Equal(0, weapons.allWeapons[1].grenadeLauncher.ammoCount);
    }

    /// <summary>Keys 1 and 2 and the scroll wheel switch between the two guns, scrolling stops at both ends.</summary>
    [Fact]
    public void KeysAndScrollSwitchGuns()
    {
        var weapons = Level(new[] { 0, 11, 1, 2 });
        var guns = weapons.allWeapons;
        Press(KeyCode.Alpha2);
        Run(0.6f);
        Assert.Equal("Shotgun", weapons.SelectedWeapon.weaponName);
        Assert.False(guns[2].gameObject.activeSelf);
        Assert.Equal(Color.yellow, AmmoDisplay.instance.gunNames[1].color);
        Press(KeyCode.Alpha1);
        Run(0.6f);
        Assert.Same(guns[2], weapons.SelectedWeapon);
        Assert.False(guns[3].gameObject.activeSelf);
        Assert.Equal(Color.yellow, AmmoDisplay.instance.gunNames[0].color);
        foreach (var (delta, index) in new[] { (1f, 3), (1f, 3), (-1f, 2), (-1f, 2) })
        {
            Scroll(delta);
            Assert.Equal(index, weapons.index);
            Assert.Same(guns[index], weapons.SelectedWeapon);
            Assert.True(guns[index].gameObject.activeSelf);
        }
    }

    /// <summary>A held M steps one slot per finished switch, and in a vehicle the wheel and touch keep the shown gun.</summary>
    [Fact]
    public void HeldKeyStepsOnceAndVehicleKeepsTheGun()
    {
        var weapons = Level(new[] { 0, 11, 1, 2 });
        weapons.TouchSwitchWeapon(0);
        Run(0.6f);
        Press(KeyCode.M);
        Run(0.6f);
        Assert.Equal(1, weapons.index);
        Assert.True(weapons.allWeapons[1].gameObject.activeSelf);
        new GameObject("Vehicles").AddComponent<VehicleDetector>().CurrentVehicle = new GameObject("Car");
        Scroll(1f);
        weapons.TouchSwitchWeapon(3);
        Assert.Equal(1, weapons.index);
    }

    /// <summary>Key 2 switches only in a loadout of four weapons.</summary>
    [Fact]
    public void KeyTwoNeedsFourWeapons()
    {
        var weapons = Level();
        Press(KeyCode.Alpha2);
        Run(0.6f);
        Assert.Equal(2, weapons.index);
        Assert.True(weapons.allWeapons[2].gameObject.activeSelf);
    }

    /// <summary>Holding fire shoots the clip empty, reloads from the clips and fills the clip after the reload time.</summary>
    [Fact]
    public void MachineGunFiresUntilItReloads()
    {
        var gun = Level().SelectedWeapon;
        gun.machineGun.bulletsLeft = 3;
        CFInput.SetMouseButton(0, true);
        Run(1f);
        Assert.Equal(3, Shots());
        Assert.True(gun.isReload);
        Assert.True(Playing(gun, "Reload"));
        Assert.Equal(0, gun.machineGun.bulletsLeft);
        Assert.Equal(4, gun.machineGun.clips);
        CFInput.SetMouseButton(0, false);
        Run(1.5f);
        Assert.False(gun.isReload);
        Assert.Equal(30, gun.machineGun.bulletsLeft);
        Assert.Equal(3, gun.machineGun.clips);
    }

    /// <summary>A gun switched away during its reload reloads again when it is taken back.</summary>
    [Fact]
    public void ReloadCutOffBySwitchingStartsAgain()
    {
        var weapons = Level(new[] { 0, 11, 1, 2 });
        var gun = weapons.SelectedWeapon;
        CFInput.SetMouseButton(0, true);
        Run(0.1f);
        CFInput.SetMouseButton(0, false);
        Assert.True(gun.isReload);
        Press(KeyCode.Alpha2);
        Run(0.6f);
        Press(KeyCode.Alpha1);
        Run(2.5f);
        Assert.False(gun.isReload);
        Assert.Equal(30, gun.machineGun.bulletsLeft);
        Assert.Equal(3, gun.machineGun.clips);
    }

    /// <summary>A single-fire gun shoots once per press; an empty gun with no clips neither shoots nor reloads.</summary>
    [Fact]
    public void SingleFireAndEmptyGun()
    {
        var gun = Level().SelectedWeapon;
        gun.singleFire = true;
        for (int press = 1; press <= 2; press++)
        {
            CFInput.SetMouseButton(0, true);
            Run(0.5f);
            CFInput.SetMouseButton(0, false);
            Run(0.1f);
            Assert.Equal(press, Shots());
        }
        gun.machineGun.bulletsLeft = gun.machineGun.clips = 0;
        CFInput.SetMouseButton(0, true);
        Run(0.2f);
        Assert.True(gun.noBullets);
        Assert.False(gun.isReload);
        Assert.Equal(2, Shots());
    }

    /// <summary>Holding W past the run delay plays the gun's Run clip, letting go plays Idle.</summary>
    [Fact]
    public void GunRunsWhileForwardIsHeld()
    {
        var gun = Level().SelectedWeapon;
        CFInput.SetKey(KeyCode.W, true);
        Run(0.4f);
        Assert.False(Playing(gun, "Run"));
        Run(0.2f);
        Assert.True(Playing(gun, "Run"));
        CFInput.SetKey(KeyCode.W, false);
        Run(0.04f);
        Assert.True(Playing(gun, "Idle"));
    }

    /// <summary>The nade button throws a grenade that explodes beside a zombie, which loses health; with none left it does nothing.</summary>
    [Fact]
    public void NadeButtonThrowsGrenadeThatHurts()
    {
        var nades = Level().allWeapons[1];
        var ai = Object.Instantiate(Scene.ZombiePrefab(), new Vector3(2f, 0f, 11f), Quaternion.identity).GetComponent<AI>();
        ai.health = 1000;
        var label = CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>();
        CrossplatformNadeButtons.Instance.Throw();
        Run(1f);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        Assert.Equal(1000, ai.health);
        nades.grenadeLauncher.ammoCount = 2;
        CrossplatformNadeButtons.Instance.Throw();
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Assert.Equal(1, nades.grenadeLauncher.ammoCount);
        Assert.Equal("1", label.text);
        Assert.True(nades.firedNadeOnce);
        Run(1f);
        Assert.InRange(ai.health, 900, 999);
    }

    /// <summary>The crosshair rests at 40, spreads while firing and walking, and is hidden while aiming.</summary>
    [Fact]
    public void CrosshairSpreadsAndHidesWhileAiming()
    {
        Level();
        Run(1f);
        Assert.InRange(Spread(), 38f, 40f);
        CFInput.SetMouseButton(0, true);
        Run(1f);
        Assert.InRange(Spread(), 110f, 120f);
        CFInput.SetMouseButton(0, false);
        Run(1.5f);
        Assert.InRange(Spread(), 40f, 41f);
        CFInput.SetKey(KeyCode.D, true);
        Run(1f);
        Assert.InRange(Spread(), 65f, 68f);
        CFInput.SetMouseButton(1, true);
        Run(0.1f);
        Assert.Equal(-1, Spread());
    }

    /// <summary>The sniper scope covers the screen and hides the arms while aiming only.</summary>
    [Fact]
    public void SniperScopeDrawnWhileAiming()
    {
        var scope = Level(new[] { 0, 11, 3 }, Sniper()).SelectedWeapon.GetComponent<SniperScope>();
        var arms = scope.objectsToDeactivate[0];
        CFInput.SetMouseButton(1, true);
        Run(0.1f);
        var drawn = Assert.Single(GUI.drawn);
        Assert.Same(scope.scopeTexture, drawn.texture);
        Assert.Equal(new Rect(640 - 648, 0, 1296, 720), drawn.rect);
        Assert.False(arms.activeSelf);
        CFInput.SetMouseButton(1, false);
        Run(0.1f);
        Assert.DoesNotContain(GUI.drawn, d => d.kind == "Texture");
        Assert.True(arms.activeSelf);
    }

    /// <summary>The sniper shoots once per click and reloads through SniperAnimation's queued clips.</summary>
    [Fact]
    public void SniperReloadsThroughItsAnimation()
    {
        var sniper = Level(new[] { 0, 11, 3 }, Sniper()).SelectedWeapon;
        CFInput.SetMouseButton(0, true);
        Run(0.5f);
        Assert.Equal(1, Shots());
        Assert.True(sniper.isReload);
        Assert.True(Playing(sniper, "Reload_1_3"));
        CFInput.SetMouseButton(0, false);
        Run(2f);
        Assert.Equal(30, sniper.machineGun.bulletsLeft);
    }

    /// <summary>Walking into a weapon item sets WeaponToPick, leaving an earlier item keeps the later one, leaving it clears.</summary>
    [Fact]
    public void PickupTriggerSetsAndClearsWeaponToPick()
    {
        Level();
        var player = GameObject.FindGameObjectWithTag("Player");
        var pickUp = player.GetComponent<WeaponPickUp>();
        GameObject Item(float x)
        {
            var item = new GameObject("Item");
            item.transform.position = new Vector3(x, 1f, 0f);
            var box = item.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 2f);
            item.AddComponent<WeaponItem>();
            return item;
        }
        var first = Item(3f);
        var second = Item(4.5f);
        foreach (var (x, item) in new[] { (2.8f, first), (3.8f, second), (5f, second), (0f, null) })
        {
            player.transform.position = new Vector3(x, 1f, 0f);
            Run(0.04f);
            Assert.Same(item, pickUp.WeaponToPick);
        }
    }

    /// <summary>Start sets the light silently from turnOn, each press of G toggles it with a click.</summary>
    [Theory, InlineData(false), InlineData(true)]
    public void GTogglesFlashlight(bool on)
    {
        var go = new GameObject("Flashlight");
        var flashlight = go.AddComponent<Flashlight>();
        flashlight.flashLight = go.AddComponent<Light>();
        flashlight.OnOffAudio = new AudioClip("Click", 0.1f);
        flashlight.turnOn = on;
        Run(0.04f);
        Assert.Equal(on, flashlight.flashLight.enabled);
        Assert.Empty(AudioSource.played);
        for (int press = 1; press <= 2; press++)
        {
            Press(KeyCode.G);
            Assert.Equal(on ^ press == 1, flashlight.flashLight.enabled);
            Assert.Equal(press, AudioSource.played.Count(p => p.clip == flashlight.OnOffAudio));
        }
    }
}
