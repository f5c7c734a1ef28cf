using UnityEngine;

/// <summary>
/// Plays one-shot sounds, each through its own AudioSource placed where the sound is.
/// </summary>
public class Audio : MonoBehaviour
{
    public static Audio instance;

    void Awake()
    {
        instance = this;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position)
    {
        var go = new GameObject("One shot audio");
        go.transform.position = position;
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        Destroy(go, clip ? clip.length : 0f);
    }
}
