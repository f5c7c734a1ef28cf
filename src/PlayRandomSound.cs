/*
 * Plays one clip from audioClips, chosen at random, on this object's AudioSource when it starts.
 */
using System;
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] audioClips;

	void Awake () 
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // The integer form of Random.Range leaves out the upper bound, so every index from 0 to
        // Length-1 can be picked.
        audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        audioSource.Play();
    }
}
