/*
 * Each frame the selected weapon samples the right and left mouse buttons, swaps between run and
 * idle animation only when the running state changes, then either throws a grenade or fires one
 * bullet per allowed trigger. An empty clip with spares left starts the Reload coroutine, which
 * blocks firing through isReload for reloadTime and then turns one spare clip into a full one.
 * Grenades always come from the weapon in WeaponManager.allWeapons slot 1, whichever weapon throws
 * them. Setting fireNade requests a throw that runs on the next Update even while this weapon is
 * not selected.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The emporer script of a weapon: reads the fire and aim buttons, fires bullets or grenades,
/// reloads, and tells the weapon's animation script (WeaponAnimation or SniperAnimation) what to
/// play. Only the weapon that WeaponManager selected reacts to the buttons.
/// </summary>
public class WeaponScript : MonoBehaviour
{
	public enum gunType
	{
		MACHINE_GUN,
		SHOTGUN,
		GRENADE_LAUNCHER
	}

	/// <summary>
	/// Ammo of a clip-fed gun: bulletsLeft is the open clip and clips counts the spares behind it.
	/// </summary>
	[Serializable]
	public class Gun
	{
		public int bulletsPerClip = 30;
		public int clips = 4;
		public int bulletsLeft = 30;
		public float fireRate = 0.1f;
		public float reloadTime = 2f;
	}

	[Serializable]
	public class MachineGun : Gun
	{
		public int machineGunDefaultClips = 4;
	}

	[Serializable]
	public class Shotgun : Gun
	{
	}

	[Serializable]
	public class GrenadeLauncher
	{
		public Rigidbody projectile;
		public int ammoCount = 3;
		public float initialSpeed = 20f;
	}

	public string weaponName;
	public gunType GunType;
	public MachineGun machineGun = new MachineGun ();
	public Shotgun ShotGun = new Shotgun ();
	public GrenadeLauncher grenadeLauncher = new GrenadeLauncher ();
	/// <summary>
	/// Defaults that RefillAmmo restores, alongside machineGunDefaultClips.
	/// </summary>
	public int defaultShotgunClips = 4;
	public int grenadeLauncherDefaultAmmo = 3;
	public GameObject bullet;
	public Transform muzzle;
	public CharacterAnimation characterAnimation;

	[HideInInspector]
	public WeaponManager weaponManager;
	[HideInInspector]
	public bool canFire = true;
	[HideInInspector]
	public bool fireNade;
	[HideInInspector]
	public bool firedNadeOnce;
	[HideInInspector]
	public bool initalized;
	[HideInInspector]
	public bool aimed;
	[HideInInspector]
	public bool fire;
	public bool singleFire;
	[HideInInspector]
	public bool isReload;
	[HideInInspector]
	public bool noBullets;

	/// <summary>
	/// Changed only by selectWeapon and deselectWeapon; while false, Update does nothing but a
	/// pending fireNade.
	/// </summary>
	bool selected;
	bool running;
	/// <summary>
	/// Time.time before which no shot leaves: a shot at 5.00 with fireRate 0.1 allows the next from
	/// 5.10.
	/// </summary>
	float nextFireTime;
	WeaponAnimation weaponAnimation;
	SniperAnimation sniperAnimation;
	FPSinput input;

	void Awake ()
	{
		// Passing true finds the animation script even on an inactive child; Reload and Animate
		// prefer WeaponAnimation when both exist.
		weaponAnimation = GetComponentInChildren<WeaponAnimation> (true);
		sniperAnimation = GetComponentInChildren<SniperAnimation> (true);
	}

	/// <summary>
	/// A loaded save gives the guns in slots 2 and 3 their saved ammo.
	/// </summary>
	void Start ()
	{
		input = transform.root.GetComponentInChildren<FPSinput> (true);
		// Without a manager the slot is -1, so no saved ammo is applied.
		int slot = weaponManager ? weaponManager.allWeapons.IndexOf (this) : -1;
		if (Save.Instance && (slot == 2 || slot == 3)) {
			// For a grenade launcher only the saved bullet count is used, as ammoCount; the saved
			// clips are ignored.
			int bullets = slot == 2 ? Save.Instance.gunOneBullets : Save.Instance.gunTwoBullets;
			int clips = slot == 2 ? Save.Instance.gunOneClips : Save.Instance.gunTwoClips;
			switch (GunType) {
				case gunType.GRENADE_LAUNCHER:
					grenadeLauncher.ammoCount = bullets;
					break;
				case gunType.MACHINE_GUN:
					machineGun.bulletsLeft = bullets;
					machineGun.clips = clips;
					break;
				case gunType.SHOTGUN:
					ShotGun.bulletsLeft = bullets;
					ShotGun.clips = clips;
					break;
			}
		}
		// Set last, after any saved ammo is in place.
		initalized = true;
	}

	void Update ()
	{
		// Handled before the selected check, so a requested throw happens even on an unselected
		// weapon.
		if (fireNade) {
			fireNade = false;
			ThrowNade ();
		}
		if (!selected) {
			return;
		}
		aimed = CFInput.GetMouseButton (1);
		fire = CFInput.GetMouseButton (0);
		// Holding fire cancels running, so pressing fire while running switches back to the idle
		// animation.
		bool nowRunning = input && input.running && !fire;
		if (nowRunning != running) {
			running = nowRunning;
			if (running) {
				Animate ("Run");
			} else {
				Animate ("PlayIdle");
			}
		}
		// Grenade mode leaves Update here: no reload or fire rate apply, only canFire and a fresh
		// press.
		if (GunType == gunType.GRENADE_LAUNCHER) {
			noBullets = grenadeLauncher.ammoCount == 0;
			if (CFInput.GetMouseButtonDown (0) && canFire) {
				ThrowNade ();
			}
			return;
		}
		Gun gun = GunType == gunType.SHOTGUN ? (Gun)ShotGun : machineGun;
		// True only when both the open clip and the spares are empty.
		noBullets = gun.bulletsLeft == 0 && gun.clips == 0;
		// The isReload check keeps a second coroutine from starting on each frame of the wait.
		if (gun.bulletsLeft == 0 && gun.clips > 0 && !isReload) {
			StartCoroutine (Reload (gun));
		}
		// singleFire gives one shot per press; otherwise a held button repeats at fireRate.
		bool trigger = singleFire ? CFInput.GetMouseButtonDown (0) : fire;
		if (trigger && canFire && !isReload && gun.bulletsLeft > 0 && Time.time >= nextFireTime) {
			nextFireTime = Time.time + gun.fireRate;
			GameObject shot = Instantiate (bullet, muzzle.position, muzzle.rotation);
			// Both flags mark the bullet as the local player's and damaging, unlike WeaponSync's
			// enemy shots.
			shot.GetComponent<Bullet> ().firedByPlayer = true;
			shot.GetComponent<Bullet> ().doDamage = true;
			gun.bulletsLeft--;
			Animate ("Fire");
		}
	}

	IEnumerator Reload (Gun gun)
	{
		isReload = true;
		if (weaponAnimation) {
			weaponAnimation.Reloading (gun.reloadTime);
		} else if (sniperAnimation) {
			sniperAnimation.Reloading (gun.reloadTime);
		}
		yield return new WaitForSeconds (gun.reloadTime);
		// The clip is spent only after the wait, so a reload stopped by deactivation costs
		// nothing.
		gun.clips--;
		// Update starts a reload only at bulletsLeft 0, so overwriting loses no rounds.
		gun.bulletsLeft = gun.bulletsPerClip;
		isReload = false;
	}

	/// <summary>
	/// Throws the grenade weapon's projectile (slot 1) forward and shows the new count on the
	/// grenade button.
	/// </summary>
	void ThrowNade ()
	{
		// Ammo is taken from slot 1 whichever weapon throws, which is why firedNadeOnce is set
		// there too.
		WeaponScript nades = weaponManager.allWeapons [1];
		if (nades.grenadeLauncher.ammoCount <= 0) {
			return;
		}
		// Without a muzzle the grenade leaves from the weapon's own position and facing.
		Transform from = muzzle ? muzzle : transform;
		Rigidbody nade = Instantiate (nades.grenadeLauncher.projectile, from.position, from.rotation);
		nade.velocity = from.forward * nades.grenadeLauncher.initialSpeed;
		nades.grenadeLauncher.ammoCount--;
		nades.firedNadeOnce = true;
		CrossplatformNadeButtons.Instance.GetComponentInChildren<Text> ().text = nades.grenadeLauncher.ammoCount.ToString ();
	}

	public void RefillAmmo ()
	{
		machineGun.clips = machineGun.machineGunDefaultClips;
		machineGun.bulletsLeft = machineGun.bulletsPerClip;
		ShotGun.clips = defaultShotgunClips;
		ShotGun.bulletsLeft = ShotGun.bulletsPerClip;
		grenadeLauncher.ammoCount = grenadeLauncherDefaultAmmo;
		// Only the slot 1 weapon owns the grenade button's count.
		if (weaponManager && weaponManager.allWeapons.IndexOf (this) == 1) {
			CrossplatformNadeButtons.Instance.GetComponentInChildren<Text> ().text = grenadeLauncher.ammoCount.ToString ();
		}
	}

	/// <summary>
	/// A reload cut off by switching away (deactivation stops its coroutine) starts again.
	/// </summary>
	void selectWeapon ()
	{
		selected = true;
		isReload = false;
		Animate ("takeIn");
	}

	void deselectWeapon ()
	{
		selected = false;
		// Clearing these stops other code from seeing held buttons on a weapon that is put away.
		aimed = false;
		fire = false;
		Animate ("takeOut");
	}

	/// <summary>
	/// Calls the animation script's method of that name (Fire, takeIn, takeOut, Run, PlayIdle).
	/// </summary>
	void Animate (string clip)
	{
		if (weaponAnimation) {
			// SendMessage requires a receiver by default, so a name the animation script lacks
			// logs an error.
			weaponAnimation.gameObject.SendMessage (clip);
		} else if (sniperAnimation) {
			sniperAnimation.gameObject.SendMessage (clip);
		}
	}
}
