/*
 * Removes its GameObject destroyAfter seconds (default 15) after the object starts.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour {
    public float destroyAfter = 15f;

    private void Start() {
        Destroy(gameObject, destroyAfter);
    }
}
