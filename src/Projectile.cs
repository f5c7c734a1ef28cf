/*
 * Drives a physics projectile and, when its life ends, spawns the explosion prefab, marks it
 * remote or local by Photon ownership, and removes itself. Start schedules Kill through Invoke;
 * with no destroyDelay, the first collision calls Kill earlier.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour {
    public GameObject explosion;
    public float timeOut = 3.0f;
    public float destroyDelay;
    public float ProjectileForce = 5;
    public GameObject[] objectsToDestroy;
    ContactPoint contact;
    Quaternion rotation;
    [HideInInspector]
    public bool isRemote;
    public bool ApplyProjectileForceOnStart;

    void Start() {

        if (gameObject.GetPhotonView()) {
            isRemote = !gameObject.GetPhotonView().isMine;
        }

        // A positive destroyDelay acts as a fuse: Kill runs after that delay and collisions only
        // record the contact; otherwise timeOut is the upper bound.
        if (destroyDelay > 0) {
            Invoke("Kill", destroyDelay);
        } else {
            Invoke("Kill", timeOut);
        }

        if (ApplyProjectileForceOnStart) {
            GetComponent<Rigidbody>().AddForce(transform.forward * ProjectileForce, ForceMode.Impulse);
        }
    }

    void FixedUpdate() {
        // Keeps the nose pointing along the current velocity.
        transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
    }

    void OnCollisionEnter(Collision collision) {
        contact = collision.contacts[0];
        rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
        if (destroyDelay > 0) {
            return;
        }
        Kill();
    }

    void Kill() {

        GameObject expl = Instantiate(explosion, transform.position, rotation);
        // Passing isRemote on means only the owner's explosion applies damage.
        expl.GetComponent<ExplosionDamage>().isRemote = isRemote;
        ParticleEmitter em = GetComponentInChildren<ParticleEmitter>();
        if (em) {
            em.emit = false;
        }
        //Detach children
        transform.DetachChildren();

        // Only the owner calls PhotonNetwork.Destroy; projectiles without a PhotonView are
        // destroyed locally.
        if (gameObject.GetPhotonView()) {
            if (gameObject.GetPhotonView().isMine) {
                PhotonNetwork.Destroy(gameObject);
            }
        } else {
            Destroy(gameObject);
        }

        if (objectsToDestroy.Length > 0) {
            for (int i = 0; i < objectsToDestroy.Length; i++) {
                Destroy(objectsToDestroy[i]);
            }
        }
    }
}
