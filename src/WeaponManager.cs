/*
 * Builds the player's held weapons from the chosen loadout and switches between them. Unless the
 * player is on the Zombies team while gameMode lacks "Sp", Awake destroys the existing children,
 * instantiates one child per loadout entry into allWeapons, and starts waitFin. waitFin waits
 * until some weapon is active and then shows allWeapons[index]. Update maps number keys, the
 * scroll wheel and the M/N keys to SwitchWeapons, a coroutine that keeps canSwitch false for
 * SwitchTime seconds; TouchSwitchWeapon does the same for on-screen buttons. ReInit rebuilds the
 * list for a changed loadout and keeps the grenade count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DalvoMex.Utilities.Unity.Singleton;

[RequireComponent (typeof(AudioSource))]
public class WeaponManager : MonoBehaviour
{
	
	[HideInInspector]
	public WeaponScript SelectedWeapon;
	/// <summary>
	/// The held weapon's position in allWeapons. Slots 2 and up are the ones that keys and scroll
	/// switch between, and slot 1's grenadeLauncher holds the grenade count.
	/// </summary>
	public int index;
	public AudioClip takeInAudio;
	public List<WeaponScript> allWeapons;

	
	public float throwNadeSpeed = 1f;
	public float fireKnifeSpeed = 1f;
	public float showKnifeTime = 3f;
	public float showNadeTime = 3f;
	public float SwitchTime = 0.5f;
	/// <summary>
	/// Countdowns read by OnGUI: while a value is above zero, a notice is drawn and the value drops
	/// by 0.1 per call.
	/// </summary>
	public float shownowepinroom;
	public float shownowepinroom2;

	
	public int changewep = -1;

	GameObject defaultPrimaryWeap;
	GameObject defaultSecondaryWeap;

	int SuperWeapons;
	public int index2;

	[HideInInspector]
	public WeaponScript[] availableWeapons;
	[HideInInspector]
	public bool canSwitch;
	bool Initialized;

	FPSinput motor;
	public static WeaponManager instance;

	void Awake ()
	{
		instance = this;
		// Both mode checks below test the same thing. This first one shows the multiplayer weapons
		// grid and sets the grenade button label to 3.
		if (!ConnectMenu.instance.gameMode.Contains ("Sp")) {
			RoomMultiplayerMenu.instance.weaponsAvailableGrid.SetActive (true);
			Singleton<CrossplatformNadeButtons>.Instance.GetComponentInChildren<Text>(true).text=3.ToString();
		}
		if (!ConnectMenu.instance.gameMode.Contains ("Sp")) {
			// Zombie-team players keep the existing first child and skip the build. Initialized
			// stays false, so Update does nothing and waitFin never starts.
			if ((PhotonNetwork.player.customProperties ["TeamName"]).ToString () == "Zombies") {
				SelectedWeapon = transform.GetChild (0).GetComponent<WeaponScript> ();
				return;
			}
		} else {
			// In single player the loadout comes from Save when present, otherwise from a fixed
			// list chosen by enemyType.
			if (Save.Instance) {
				ConnectMenu.instance.Loadout = Save.Instance.loadout;
			} else {
				if (ConnectMenu.instance.enemyType == "ImZombie") {
					ConnectMenu.instance.Loadout = new List<Weapon>(){ GameResources.instance.GameWeapons [12] };
				} else {
					ConnectMenu.instance.Loadout = new List<Weapon>(){GameResources.instance.GameWeapons[0],GameResources.instance.GameWeapons[11],GameResources.instance.GameWeapons[1]};
				}
			}
		}
		// The list and the children are rebuilt from the loadout, so allWeapons follows loadout
		// order.
		allWeapons.Clear ();

		foreach (Transform weap in transform) {
			Destroy (weap.gameObject);
		}
		foreach (Weapon wp in ConnectMenu.instance.Loadout) {
			GameObject Weapon = Instantiate (wp.Prefab, transform.position + wp.OffsetFromCamera, Quaternion.identity);
			Weapon.transform.SetParent (this.transform);
			allWeapons.Add (Weapon.GetComponent<WeaponScript> ());
			Weapon.GetComponent<WeaponScript> ().weaponManager = this;
			// Instantiate adds the "(Clone)" suffix that these name tests rely on. Knife and
			// grenade get a fixed local pose while the multiplayer menu is active.
			if (RoomMultiplayerMenu.instance.isActiveAndEnabled && Weapon.name == "Knife(Clone)") {

				Weapon.transform.localRotation = Quaternion.identity;
				Weapon.transform.localPosition = new Vector3 (0.3000002f, -0.2519999f, -0.3500013f);
			} else if (RoomMultiplayerMenu.instance.isActiveAndEnabled && Weapon.name == "Grenade(Clone)") {
				Weapon.transform.localRotation = Quaternion.identity;
				Weapon.transform.localPosition = new Vector3 (0.2210001f, -0.2989998f, 0.5400003f);
			}
		}
		if (Application.absoluteURL.IndexOf ("dorvarix") > -1) {
			SuperWeapons = 1;
		} else {
			SuperWeapons = 0;
		}
		// Activating every child lets NoWeaponActive pass in waitFin. It also lets
		// GetComponentsInChildren find them, since by default it skips inactive objects.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (true);
		}

		availableWeapons = gameObject.GetComponentsInChildren<WeaponScript> ();

		StartCoroutine (waitFin ());

	}

	void Start ()
	{
		motor = transform.root.GetComponentInChildren<FPSinput> (true);
	}

	IEnumerator waitFin ()
	{
		// Polls once per frame end until any weapon in allWeapons is active in the hierarchy.
		while (NoWeaponActive ()) {
			yield return new WaitForEndOfFrame ();
		}



		// index is shifted by 2 only on the first run and not for the ImZombie enemy type. For
		// example, index 0 becomes 2, the third loadout entry.
		if (ConnectMenu.instance.enemyType != "ImZombie" && !Initialized) {
			index += 2;
		}


		TakeFirstWeapon (allWeapons [index].gameObject);
		if(SinglePlayerGameManager.Instance)
			allWeapons [index].gameObject.SetActive(true);
		// The slot-1 grenade count is zeroed in WaveZombies rooms and in single player without
		// Save. With Save present, it is taken from Save and also shown on the grenade button.
		if (RoomMultiplayerMenu.instance.isActiveAndEnabled) {
			if ((PhotonNetwork.room.customProperties ["GameMode"]).ToString () == "WaveZombies") {
				allWeapons [1].grenadeLauncher.ammoCount = 0;
			}
		} else if(SinglePlayerGameManager.Instance && !Save.Instance && ConnectMenu.instance.enemyType!="ImZombie") {
			allWeapons [1].grenadeLauncher.ammoCount = 0;
		} else if(SinglePlayerGameManager.Instance && Save.Instance && Save.Instance.enemyType!="ImZombie") {
			allWeapons [1].grenadeLauncher.ammoCount = Save.Instance.nadeCount;
			CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text = Save.Instance.nadeCount.ToString();
		} 
		Initialized = true;

	}

	/// <summary>
	/// Returns true for an empty list as well.
	/// </summary>
	bool NoWeaponActive ()
	{
		foreach (WeaponScript w in allWeapons) {
			if (w.gameObject.activeInHierarchy) {
				return false;
			}
		}
		return true;

	}


	public void ReInit ()
	{
		
		// The held weapon leaves the vehicle hide list before any weapon may be destroyed.
		VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle.Remove(allWeapons[index].gameObject);

		// The grenade count is read here and written back at the end, so it survives ReInit. This
		// requires at least two entries in allWeapons.
		int grenadecount = allWeapons [1].grenadeLauncher.ammoCount;
		if (!ConnectMenu.instance.gameMode.Contains ("Sp")) {
			if ((PhotonNetwork.player.customProperties ["TeamName"]).ToString () == "Zombies") {
				SelectedWeapon = transform.GetChild (0).GetComponent<WeaponScript> ();

				return;
			}
		}
		// Weapons whose name matches no loadout entry are destroyed at once. A weapon named
		// ToolSpade is kept as long as the loadout has any entry.
		foreach (WeaponScript w in allWeapons) {
			bool keep = false;
			foreach (Weapon wp in ConnectMenu.instance.Loadout) {
				if (w.weaponName == wp.Name || w.weaponName == "ToolSpade") {
					keep = true;
					break;
				}
			}
			if (!keep) {
				DestroyImmediate (w.gameObject);
			}
		}
		// Entries destroyed with DestroyImmediate compare equal to null and are dropped here. The
		// i-- rechecks the slot that the next entry shifted into.
		for (int i = 0; i < allWeapons.Count; i++) {
			if (!allWeapons [i]) {
				allWeapons.RemoveAt (i);
				i--;
			}
		}

		// Loadout entries missing from the list are instantiated and appended after the kept ones.
		// Knife entries are never recreated here.
		foreach (Weapon wp in ConnectMenu.instance.Loadout) {
			bool found = false;
			foreach (WeaponScript w in allWeapons) {
				if (w.weaponName == wp.Name) {
					found = true;
					break;
				}
			}
			if (!found && wp.Name != "Knife") {    
				GameObject Weapon = Instantiate (wp.Prefab, transform.position + wp.OffsetFromCamera, Quaternion.identity);
				Weapon.transform.SetParent (this.transform);
				allWeapons.Add (Weapon.GetComponent<WeaponScript> ());
			}
		}
		if (Application.absoluteURL.IndexOf ("dorvarix") > -1) {
			SuperWeapons = 1;
		} else {
			SuperWeapons = 0;
		}


		// Children are briefly activated so GetComponentsInChildren finds them all, then
		// deactivated so only TakeFirstWeapon's choice is shown.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (true);
		}
			
		availableWeapons = gameObject.GetComponentsInChildren<WeaponScript> ();

		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (false);
		}
			
		for (int i = 0; i < allWeapons.Count; i++) {
			allWeapons [i].weaponManager = this;
		}
        
		// index is not reset here, so it must still point inside the rebuilt list.
		TakeFirstWeapon (allWeapons [index].gameObject);

		Initialized = true;
		AmmoDisplay.instance.SetGuns ();
		allWeapons [1].grenadeLauncher.ammoCount = grenadecount;
	}

	void Update ()
	{
		if (Time.timeScale < 0.01f) {
			return;
		}
        
		if (!Initialized) {
			return;
		}
        
		// In multiplayer, the vehicle chase camera turns off all switching.
		if (!ConnectMenu.instance.gameMode.Contains ("Sp")) {
			if (VehicleDetector.instance.mode == CameraMode.VehicleChase) {
				return;
			}
		}

			
		// The try keeps an out-of-range index from ending the frame; SelectedWeapon then keeps its
		// last value.
		try {
			SelectedWeapon = allWeapons [index];
		} catch {
		}
        
		// Switching needs more than one loadout entry.
		if (ConnectMenu.instance.Loadout.Count <= 1) {
			return;
		}
        
		// Key 1 selects slot 2, and key 2 selects slot 3, but only with four weapons. While a
		// VehicleDetector exists, the switch only starts when no vehicle is in use. These keys do
		// not check canSwitch.
		if (CFInput.GetKeyDown (KeyCode.Alpha1)) {
			if (index != 2 && allWeapons [2] != null) {
				if (VehicleDetector.instance) {
					if (VehicleDetector.instance.CurrentVehicle == null) {
						AmmoDisplay.instance.SetGunColor (0);
						StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [2].gameObject));
						index = 2;
					}
				} else {
					AmmoDisplay.instance.SetGunColor (0);
					StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [2].gameObject));
					index = 2;
				}
			}
		} else if (CFInput.GetKeyDown (KeyCode.Alpha2)) {
			if (allWeapons.Count == 4)
				if (index != 3 && allWeapons [3] != null) {
					if (VehicleDetector.instance) {
						if (VehicleDetector.instance.CurrentVehicle == null) {
							AmmoDisplay.instance.SetGunColor (1);
							StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [3].gameObject));
							index = 3;
						}
					} else {
						motor.timeWDown = 0;
						AmmoDisplay.instance.SetGunColor (1);
						StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [3].gameObject));
						index = 3;
					}
				}
		}
        
		// Scroll up or M moves to index+1. If that is past the end, the indexer throws and the
		// catch swallows it, so with index 3 of four weapons nothing happens. Scroll down or N
		// moves to index-1 but never below slot 2. Holding M or N keeps trying each frame, but
		// canSwitch holds each new switch until the last one ends.
		try {
			if (canSwitch && (CFInput.GetAxis ("Mouse ScrollWheel") > 0 || CFInput.GetKey (KeyCode.M))) {
				int id = index + 1;
                
				if (allWeapons [id] != null) {
					if (allWeapons [id] != null) {
						if (VehicleDetector.instance) {
							if (VehicleDetector.instance.CurrentVehicle == null) {
								StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
								motor.timeWDown = 0;
								index = id;
							}
						} else {
							motor.timeWDown = 0;
							StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
							index = id;
						}
						if (id == 2 || id == 3) {
							if (id == 2) {
								AmmoDisplay.instance.SetGunColor (0);
							} else if (id == 3 && ConnectMenu.instance.Loadout.Count == 4) {
								AmmoDisplay.instance.SetGunColor (1);
							}
						}
					}
				} else {
					id = index;
				}
			}
			if (canSwitch && (CFInput.GetAxis ("Mouse ScrollWheel") < 0 || CFInput.GetKey (KeyCode.N))) {
				int id = index - 1;
                
				if (id < 2) {
					return;
				}

				if (allWeapons [id] != null) {
					if (VehicleDetector.instance) {
						if (VehicleDetector.instance.CurrentVehicle == null) {
							StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
							motor.timeWDown = 0;
							index = id;
						}
					} else {
						StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
						motor.timeWDown = 0;
						index = id;
					}
					if (id == 2 || id == 3) {
						if (id == 2) {
							AmmoDisplay.instance.SetGunColor (0);
						} else if (id == 3 && ConnectMenu.instance.Loadout.Count == 4) {
							AmmoDisplay.instance.SetGunColor (1);
						}
					}
				}
			}
		} catch {
		}
	}

	public void TouchSwitchWeapon (int id)
	{
		// Index is set only when a switch starts, so in a vehicle it keeps pointing at the shown
		// weapon.
		if (allWeapons [id] != null) {
			if(VehicleDetector.instance){
			// StartCoroutine cannot run on an inactive behaviour, hence the isActiveAndEnabled
			// checks.
			if (VehicleDetector.instance.CurrentVehicle == null && isActiveAndEnabled) {
						StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
						index = id;
				}
			}
			else if(isActiveAndEnabled) {
				StartCoroutine (SwitchWeapons (allWeapons [index].gameObject, allWeapons [id].gameObject));
				index = id;
			}
			if (id == 2 || id == 3) {
				if (id == 2) {
					AmmoDisplay.instance.SetGunColor (0);
					motor.timeWDown = 0;
				} else if (id == 3 && ConnectMenu.instance.Loadout.Count == 4) {
					AmmoDisplay.instance.SetGunColor (1);
					motor.timeWDown = 0;
				}
			}
		}
	}

	/// <summary>
	/// Shows a weapon with no deselect delay; it is used for the first selection and after ReInit,
	/// and it reopens switching. SendMessage logs an error if nothing on the weapon has a
	/// selectWeapon method.
	/// </summary>
	public void TakeFirstWeapon (GameObject nextWeapon)
	{
		GetComponent<AudioSource> ().clip = takeInAudio;
		GetComponent<AudioSource> ().Play ();
		nextWeapon.SetActive (true);
		nextWeapon.SendMessage ("selectWeapon");
		canSwitch = true;
		if (!ConnectMenu.instance.gameMode.Contains ("Sp")) {
			VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle.Add(nextWeapon);
		}
		if (!SinglePlayerGameManager.Instance) {
			// Outside single player, the root's PlayerNetworkController receives the held weapon's
			// name for character animation.
			transform.root.GetComponent<PlayerNetworkController> ().characterAnimation.activeWeapon = nextWeapon.GetComponent<WeaponScript> ().weaponName;
		}
	}

	/// <summary>
	/// The outgoing weapon gets deselectWeapon at once, and after SwitchTime seconds it is hidden
	/// while the next one is shown and selected. The vehicle hide list then swaps the old weapon
	/// for the new one.
	/// </summary>
	public IEnumerator SwitchWeapons (GameObject currentWeapon, GameObject nextWeapon)
	{
		canSwitch = false;
		if (currentWeapon.activeSelf) {
			currentWeapon.SendMessage ("deselectWeapon");
		}
		yield return new WaitForSeconds (SwitchTime);
		GetComponent<AudioSource> ().clip = takeInAudio;
		GetComponent<AudioSource> ().Play ();
		currentWeapon.SetActive (false);
		nextWeapon.SetActive (true);
		nextWeapon.SendMessage ("selectWeapon");
		canSwitch = true;
		if (!SinglePlayerGameManager.Instance) {
			// The animation target is reached here through the first weapon's characterAnimation.
			allWeapons[0].characterAnimation.activeWeapon = nextWeapon.GetComponent<WeaponScript> ().weaponName;
		}
		if(VehicleDetector.instance){
			VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle.Remove (currentWeapon);
			VehicleDetector.instance.ObjectsToDisableWhenUsingVehicle.Add (nextWeapon);
		}

		
	}

	/// <summary>
	/// Hides every weapon without touching index or canSwitch.
	/// </summary>
	public void HideAllWeapons ()
	{
		foreach (WeaponScript a in allWeapons) {
			a.gameObject.SetActive (false);
		}
	}

	void OnGUI(){
		if (shownowepinroom2 > 0) {
			// The countdowns tick per OnGUI call, not per second, and OnGUI may run several times
			// a frame, so a value of 10 lasts about 100 calls.
			shownowepinroom2 -= 0.1f;
			GUI.color=Color.green;
			GUI.skin.box.fontSize = 35;
			GUI.Box (new Rect (Screen.width / 2 - Screen.width / 1f / 2f, 140, Screen.width / 1f, 50), "This Weapon Is Available Only At FULL Game !!!");
			// The shared box font size is set back to 12 after each notice.
			GUI.skin.box.fontSize = 12;
		}
		if (shownowepinroom > 0) {
			shownowepinroom -= 0.1f;
			GUI.color=Color.yellow;
			GUI.skin.box.fontSize = 38;
			GUI.Box (new Rect (Screen.width / 2 - Screen.width / 1f / 2f, 150, Screen.width / 1f, 50), "This Weapon Is Disabled In This Room !!!");
			GUI.skin.box.fontSize = 12;
		}
	}
}
