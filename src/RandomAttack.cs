/*
 * Assigns a randomly chosen clip from deathClips to the linked Animation and plays it at once in
 * Awake.
 */
using System;
using UnityEngine;

public class RandomAttack : MonoBehaviour
{
	public Animation a;
	public AnimationClip[] deathClips;
	void Awake () 
    {
		a.clip =  deathClips[UnityEngine.Random.Range(0, deathClips.Length)];
		a.Play();
	}

    private void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
