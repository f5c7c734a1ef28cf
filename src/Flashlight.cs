/*
 * Switches flashLight on and off with the G key, read through CFInput, and plays OnOffAudio on
 * each toggle; Start applies the initial turnOn value without sound.
 */
using UnityEngine;

/// <summary>
/// Guarantees the AudioSource that the toggle plays through.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class Flashlight : MonoBehaviour {

	public bool turnOn;
	public Light flashLight;
	public AudioClip OnOffAudio;
	
	// Use this for initialization
	void Start () {

		if(turnOn==true){
			
			flashLight.enabled = true;
			
		}else{

			flashLight.enabled = false;
			
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(CFInput.GetKeyDown(KeyCode.G)){
			
			turnOn=!turnOn;
			flashLightOnOff();
		}
	}
	
	void flashLightOnOff() {
		
		GetComponent<AudioSource>().clip = OnOffAudio;
		GetComponent<AudioSource>().Play();
		
		if (turnOn==true) {			
			flashLight.enabled = true;
		
		}else{
		
			flashLight.enabled = false;		
		}
	}
}
