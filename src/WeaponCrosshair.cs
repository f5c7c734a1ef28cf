/*
 * Draws a four-bar crosshair around the screen centre with immediate-mode GUI. The gap between the
 * bars widens with shooting and walking. Each frame, Update looks up the held weapon's
 * WeaponScript through the WeaponManager and eases the gap, held in distance, toward a target.
 * OnGUI then draws the four bars at that gap. It skips them while the weapon is aimed, when the
 * gap exceeds half the screen height, or when a VehicleDetector exists and its camera is not in
 * Default mode.
 */
using UnityEngine;

/// <summary>
/// Create a dynamic crosshair
/// </summary>
public class WeaponCrosshair : MonoBehaviour
{
	public Texture2D crosshairTexture;
	public float length = 15;
	public float width = 1;
	public bool dynamicCrosshair = true;
	/// <summary>
	/// The gap in pixels added per single shot. It is also the base of the target gap for walking
	/// and automatic fire.
	/// </summary>
	public float crosshairResponce = 60;
	public float defaultDistance = 40;
	/// <summary>
	/// Divisor of the Lerp rate: each frame the gap moves deltaTime/smooth of the way toward its
	/// target.
	/// </summary>
	public float smooth = 0.3f;
	private bool crosshair = true;

	private GUIStyle lineStyle;
	private float distance;
	private float currentDistance;
	private FPScontroller motor;
	private WeaponManager weaponManager;
	private WeaponScript weaponScript;

	void Awake ()
	{
		// Create one GUI style for the crosshair line
		lineStyle = new GUIStyle ();
		lineStyle.normal.background = crosshairTexture;
		// FPSController Reference
		motor = transform.root.GetComponent <FPScontroller> ();
		// Get the WeaponManager reference on the player
		weaponManager = transform.root.GetComponentInChildren<WeaponManager> ();
	}

	void Update ()
	{
		if (weaponManager && weaponManager.SelectedWeapon) {
			weaponScript = weaponManager.SelectedWeapon.GetComponent<WeaponScript> ();
		}

		// A paused game, with timeScale near zero, freezes the gap.
		if (Time.timeScale < 0.01f) {
			return;
		}

		if (dynamicCrosshair) {
			bool touch = CFInput.GetMouseButtonDown (0);

			if (weaponScript) {
				if (touch || weaponScript.fire) {
					if (weaponScript.singleFire) {
						// A single-fire click that can really shoot kicks the gap out by
						// crosshairResponce, until the gap reaches four times that value. For
						// example, with 60 each click adds 60 until the gap is 240 or more, so a
						// gap of 200 becomes 260 and then stops growing.
						if (touch && weaponScript.canFire && !weaponScript.isReload && !weaponScript.noBullets) {
							if (distance < crosshairResponce * 4) {
								distance = distance + crosshairResponce;
							}
						} else {
							// A held fire button on a single-shot weapon, or a click that cannot
							// fire, lets the gap relax toward defaultDistance.
							distance = Mathf.Lerp (distance, defaultDistance, Time.deltaTime / smooth);
						}
					} else {
						if (weaponScript.fire && !weaponScript.noBullets) {
							// Automatic fire aims the gap at twice crosshairResponce while ammo
							// remains, and at the default once it runs out.
							currentDistance = crosshairResponce * 2f;
						} else {
							currentDistance = defaultDistance;
						}
						distance = Mathf.Lerp (distance, currentDistance, Time.deltaTime / smooth);
					}

				} else {
					if (motor.Walking) {
						// Walking sets the target from speed. With crosshairResponce 60 and a
						// speed of 5, the target is 60 + 5 * 2 = 70.
						currentDistance = crosshairResponce + motor.movement.velocity.magnitude * 2;
					} else {
						currentDistance = defaultDistance;
					}

					distance = Mathf.Lerp (distance, currentDistance, Time.deltaTime / smooth);
				}
			} else {
				// With no weapon found, the same walk rule applies, so an FPScontroller must be on
				// the root.
				if (motor.Walking) {
					currentDistance = crosshairResponce + motor.movement.velocity.magnitude * 2;
				} else {
					currentDistance = defaultDistance;
				}

				distance = Mathf.Lerp (distance, currentDistance, Time.deltaTime / smooth);
			}
		} else {
			// With the dynamic crosshair off, the gap is fixed at defaultDistance.
			distance = defaultDistance;
		}

		// Check if the weapon is aimming
		if (weaponScript) {
			// crosshair only changes while a weapon is found, so otherwise it keeps its last
			// value.
			if (weaponScript.aimed) {
				crosshair = false;
			} else {
				crosshair = true;
			}
		}
	}

	void OnGUI ()
	{
		if (VehicleDetector.instance == null) {
			if (distance <= Screen.height / 2 && crosshair) {
				// The left bar ends half the gap left of centre. The next three boxes are the
				// right, top and bottom bars, each length long and width thick.
				GUI.Box (new Rect ((Screen.width - distance) / 2f - length, (Screen.height - width) / 2, length, width), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width + distance) / 2f, (Screen.height - width) / 2, length, width), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width - width) / 2, (Screen.height - distance) / 2f - length, width, length), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width - width) / 2, (Screen.height + distance) / 2f, width, length), string.Empty, lineStyle);
			}
			return;
		}
		// Draws the same four bars as above, but only while the vehicle camera is in Default mode.
		if (VehicleDetector.instance.mode == CameraMode.Default) {
			if (distance <= Screen.height / 2 && crosshair) {
				GUI.Box (new Rect ((Screen.width - distance) / 2f - length, (Screen.height - width) / 2, length, width), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width + distance) / 2f, (Screen.height - width) / 2, length, width), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width - width) / 2, (Screen.height - distance) / 2f - length, width, length), string.Empty, lineStyle);
				GUI.Box (new Rect ((Screen.width - width) / 2, (Screen.height + distance) / 2f, width, length), string.Empty, lineStyle);
			}
		}
	}
}
