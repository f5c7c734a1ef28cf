/*
 * Removes its GameObject lifeTime seconds after it starts; a lifeTime of zero removes it in the
 * same frame.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour {
    public float lifeTime;

    private void Start() {
        Destroy(gameObject, lifeTime);
    }
}
