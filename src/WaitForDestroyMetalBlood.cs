using UnityEngine;

public class WaitForDestroyMetalBlood : MonoBehaviour {

    /// <summary>
    /// How long should the object exist before destruction.
    /// </summary>
    public float lifeTime = 2;

    void Awake() {
        // Scheduled in Awake, so lifeTime must be set before the object is activated. Later
        // changes have no effect.
        Destroy(gameObject, lifeTime);
    }
}
