using UnityEngine;

/// <summary>
/// Wears one of its textures, picked at random; the ragdoll is told to wear the same one.
/// </summary>
public class randomTexture : MonoBehaviour {
    public Texture2D[] textures;
    public int activeTexture;

    void Awake() {
        applyNewTexture(Random.Range(0, textures.Length));
    }

    [PunRPC]
    void applyNewTexture(int index) {
        activeTexture = index;
        GetComponentInChildren<Renderer>().material.mainTexture = textures[index];
    }
}
