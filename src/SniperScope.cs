using UnityEngine;

[AddComponentMenu("FPS system/Weapon System/SniperScope")]

public class SniperScope : MonoBehaviour {

	public Texture2D scopeTexture;
	
	WeaponScript weapScript;
	
	public GameObject[] objectsToDeactivate;	
	
	void Awake(){
		// A WeaponScript is required on the same object. OnGUI reads it without a null check.
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	void OnGUI () {
		
		//When aimed down sights the scope will display
		if (weapScript.aimed) {

			// The overlay has a 1.8:1 aspect, fits the screen height and is centred horizontally.
			// On 1920x1080 it is 1944 wide, starting at x = -12.
			GUI.DrawTexture(new Rect(Screen.width/2 - Screen.height*1.8f/2, Screen.height/2 - Screen.height/2, Screen.height*1.8f, Screen.height), scopeTexture);

			//The code here can disable unwanted objects when the scope is active if you decide to use one model aned scripts to it for first and third person for instance. But be aware of disabling the scripts.
			for(int i = 0; i < objectsToDeactivate.Length; i++){
				// OnGUI can run several times per frame, so SetActive is reapplied on every call.
				objectsToDeactivate[i].SetActive(false);
			}

		}
		else{
			for(int i = 0; i < objectsToDeactivate.Length; i++){
				objectsToDeactivate[i].SetActive (true);
			}
		}
	}		
}
