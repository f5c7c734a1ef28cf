/*
 * Plays a weapon's legacy Animation clips by name and puts its pose back afterwards. Start caches
 * the weapon's local position, rotation and scale, plus the local position of its grandparent
 * transform. PlayIdle and SetIdlePos restore those cached values, so Start must have run before
 * either is called. Run instead moves the grandparent to a separate run pose, and Fire can also
 * throw out a shell rigidbody.
 */
using UnityEngine;

public class WeaponAnimation : MonoBehaviour
{
	Vector3 idlepos;
	Quaternion idleRot;
	Vector3 idleScale;
	string PlayThis;

	public string Idle = "Idle";
	public string Reload = "Reload";
	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	public float FireAnimationSpeed = 1.0f;
	public float TakeInOutSpeed = 1.0f;

	// Run
	public string run = "Run";
	public Vector3 runPos = Vector3.zero;
	public Quaternion runRot = Quaternion.identity;

	[Header ("Shell ejection")]
	public bool canEject = false;
	public Transform ejectionPort;

	public Rigidbody shellPrefab;

	private FPScontroller motor;
	private GameObject player;
	private Vector3 idlePos2;

	void Awake ()
	{
		GetComponent<Animation> ().Play (Idle);
		GetComponent<Animation> ().wrapMode = WrapMode.Once;
	}

	void Start ()
	{
		idlepos = transform.localPosition;
		idleRot = transform.localRotation;
		idleScale = transform.localScale;
		idlePos2 = transform.parent.parent.localPosition;
	}

	// Fire
	public void Fire ()
	{
		// Rewinding first makes every shot restart the fire clip from its start, even while the
		// previous shot's clip is still playing.
		GetComponent<Animation> ().Rewind (Shoot);
		GetComponent<Animation> () [Shoot].speed = FireAnimationSpeed;
		GetComponent<Animation> ().Play (Shoot);

		if (canEject) {
			// When canEject is true, ejectionPort and shellPrefab must both be assigned. The shell
			// is pushed along the weapon's own right and up axes.
			Rigidbody clone = Instantiate (shellPrefab, ejectionPort.position, ejectionPort.rotation);
			clone.AddForce (transform.right * 50 + transform.up * 100);
		}
	}

	// Reload
	public void Reloading (float reloadTime)
	{
		GetComponent<Animation> ().Stop (Reload);
		// Speed is clip length divided by the wanted duration, so the clip ends after reloadTime
		// seconds. For example, a 2 s clip with reloadTime 4 plays at speed 0.5. This means
		// reloadTime must be above zero.
		GetComponent<Animation> () [Reload].speed = GetComponent<Animation> () [Reload].clip.length / reloadTime;
		GetComponent<Animation> ().Rewind (Reload);
		GetComponent<Animation> ().Play (Reload);
	}

	// takeIn
	public void takeIn ()
	{
		GetComponent<Animation> ().Rewind (TakeIn);
		GetComponent<Animation> () [TakeIn].speed = TakeInOutSpeed;
		GetComponent<Animation> () [TakeIn].time = 0;
		GetComponent<Animation> ().Play (TakeIn);
	}

	// takeOut
	public void takeOut ()
	{
		GetComponent<Animation> ().Rewind (TakeOut);
		GetComponent<Animation> () [TakeOut].speed = TakeInOutSpeed;
		GetComponent<Animation> () [TakeOut].time = 0;
		GetComponent<Animation> ().Play (TakeOut);
	}

	// Run
	public void Run ()
	{
		// Indexing a missing clip name yields null, which tests false, so weapons without a run
		// clip keep their current pose.
		if (GetComponent<Animation> () [run]) {
			transform.parent.parent.localPosition = runPos;
			transform.parent.parent.localRotation = runRot;

			GetComponent<Animation> ().Play (run);
		}
	}

	// idle
	public void PlayIdle (){
		// Play idle Animation
		GetComponent<Animation>().Play(Idle);
		
		// Idle Position and rotation
		transform.localPosition = idlepos;
		transform.localRotation = idleRot;
		transform.localScale = idleScale;
		// The grandparent goes back to the position cached in Start and to identity rotation,
		// which undoes the pose set by Run.
		transform.parent.parent.localPosition = idlePos2;
		transform.parent.parent.localRotation = Quaternion.identity;	
	}

	/// <summary>
	/// Does the same pose reset as PlayIdle but leaves the playing clip alone.
	/// </summary>
	public void SetIdlePos (){
		// Idle Position and rotation
		transform.localPosition = idlepos;
		transform.localRotation = idleRot;
		transform.localScale = idleScale;
		transform.parent.parent.localPosition = idlePos2;
		transform.parent.parent.localRotation = Quaternion.identity;	
	}
}
