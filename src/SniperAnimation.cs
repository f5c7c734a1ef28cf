using UnityEngine;

/// <summary>
/// Drives legacy Animation clips. Every clip name must exist on the Animation component, or
/// indexing its state in Awake throws.
/// </summary>
public class SniperAnimation : MonoBehaviour {
	string PlayThis;
	
	[Header("Shell ejection")]
	public bool canEject;
	public Transform ejectionPort;
	public Rigidbody shellPrefab;
	FPScontroller motor;
	GameObject player;
	
	//Animations
	public string Idle = "Idle";
	public string ReloadBegin = "Reload_1_3";
	public string ReloadMiddle = "Reload_2_3";
	public string ReloadEnd = "Reload_3_3";
	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	
	//Setting IdlePos
	Vector3 idlepos;
	Quaternion idleRot;
	Vector3 idleScale;
	Vector3 idlePos2;
	
	//Animations
	public float FireAnimationSpeed = 1;
	public float TakeInOutSpeed = 1;
	public float ReloadMiddleRepeat = 4;

	//Run Animation
	public string run = "Run";
	public Vector3 runPos = Vector3.zero;
	public Quaternion runRot = Quaternion.identity;

	void Awake(){
		
		//Play Idle on awake
		GetComponent<Animation>().Play (Idle);
		
		//Configure animations
		GetComponent<Animation>() [Idle].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [ReloadBegin].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [ReloadMiddle].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [ReloadEnd].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [Shoot].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [TakeIn].wrapMode = WrapMode.Once;
		GetComponent<Animation>() [TakeOut].wrapMode = WrapMode.Once;		
	}

	// Use this for initialization
	void Start () {
		
		// Captured in Start. PlayIdle and SetIdlePos restore exactly this pose.
		idlepos=transform.localPosition;
		idleRot=transform.localRotation;
		idleScale=transform.localScale;
	}

	public void Fire(){ 		
		
		//Rewind before we start, so we are secured from bugs
		GetComponent<Animation>().Rewind(Shoot);

		//Configure animation and play it
		GetComponent<Animation>() [Shoot].speed = FireAnimationSpeed;
		GetComponent<Animation>().Play (Shoot); 
		
		//Does this weapon launch shells?
		if(canEject==true){

			Rigidbody TempShell;
			TempShell = Instantiate (shellPrefab, ejectionPort.position, ejectionPort.rotation);
			// Pushes the shell along the weapon's local right (50) and up (100) in a single call.
			TempShell.AddForce(transform.right*50 + transform.up*100);
		}
	}
	
	//Called from the emporer script, the "reloadTime" variable is sent from the emporer script to explain how long the reload will take
	public void Reloading(float reloadTime){ 
		
		//Configure animation and play it
		float clipLength = GetComponent<Animation>() [ReloadBegin].clip.length + GetComponent<Animation>() [ReloadMiddle].clip.length * ReloadMiddleRepeat + GetComponent<Animation>() [ReloadEnd].clip.length;
		
		AnimationState ReloadBeginAnim = GetComponent<Animation>().CrossFadeQueued(ReloadBegin);
		// clipLength sums begin + middle * repeat + end. Example: 1 + 0.5 * 4 + 1 = 4 s, and with
		// reloadTime 2 the speed is 4 / 2 / 2 = 1.
		ReloadBeginAnim.speed = clipLength/reloadTime/2;
		
		// The loop queues ReloadMiddle ceil(ReloadMiddleRepeat) times, for example 3 clips for
		// 2.5, at default speed. clipLength uses the unrounded value.
		for (int i = 0; i < ReloadMiddleRepeat; i++) {
			GetComponent<Animation>().CrossFadeQueued(ReloadMiddle);
		}		
		
		AnimationState ReloadEndAnim = GetComponent<Animation>().CrossFadeQueued(ReloadEnd);			
		ReloadEndAnim.speed = clipLength/reloadTime/2;
	}
	
	//Called from the emporer script, "TakeInOutSpeed" variable is taken from the settings in emporer in order to make animation control easier
	//The weapon will be taken in
	public void takeIn(){

		//Rewind
		GetComponent<Animation>().Rewind (TakeIn);
		
		//Configuration of the animation
		GetComponent<Animation>() [TakeIn].speed = TakeInOutSpeed;
		// Time is reset to 0 so a replay always starts from the beginning.
		GetComponent<Animation>() [TakeIn].time = 0;
		
		//Play animation
		GetComponent<Animation>().Play (TakeIn);		
	}
	
	//Called from the emporer script, "TakeInOutSpeed" variable taken from the settings in emporer in order to make animation control easier
	//The weapon will be taken out
	public void takeOut(){
		
		//Rewind
		GetComponent<Animation>().Rewind (TakeOut);
		
		//Configuration of the animation
		GetComponent<Animation>() [TakeOut].speed = TakeInOutSpeed;
		GetComponent<Animation>() [TakeOut].time = 0;
		
		//Play animation
		GetComponent<Animation>().Play (TakeOut);		
	}

	//Called from the emporer script
	//Play the running animation
	public void Run(){
		// Only runs if a run state exists. The weapon needs a grandparent transform, which is
		// moved into the run pose.
		if(GetComponent<Animation>()[run]){
			transform.parent.parent.localPosition = runPos;
			transform.parent.parent.localRotation = runRot;
			GetComponent<Animation>().Play(run);
		}
	}
	
	//Called from the emporer script
	//Start the idle animation
	public void PlayIdle(){
		// Resets both this transform and the grandparent, so two parent levels are required.
		GetComponent<Animation>().Play (Idle);
		transform.localPosition = idlepos;
		transform.localRotation = idleRot;
		transform.localScale=idleScale;
		transform.parent.parent.localPosition = idlePos2;
		transform.parent.parent.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Same reset as PlayIdle, without starting an animation.
	/// </summary>
	public void SetIdlePos(){
		transform.localPosition = idlepos;
		transform.localRotation = idleRot;
		transform.localScale=idleScale;
		transform.parent.parent.localPosition = idlePos2;
		transform.parent.parent.localRotation = Quaternion.identity;
	}
}
