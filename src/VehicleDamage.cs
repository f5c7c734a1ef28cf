/*
 * Subtracts each hit from health, with no floor, and remembers who hit last.
 */
using UnityEngine;

public class VehicleDamage : MonoBehaviour {
    public float health = 1000f;
    public PhotonPlayer lastAttacker;

    public void ApplyDamage(float damage, PhotonPlayer attacker) {
        health -= damage;
        lastAttacker = attacker;
    }
}
