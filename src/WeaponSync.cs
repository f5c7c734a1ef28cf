using UnityEngine;

/// <summary>
/// The gun of an online enemy: fires one bullet along firePoint.forward.
/// </summary>
public class WeaponSync : MonoBehaviour {
    public Transform firePoint;
    public GameObject bullet;

    public void Fire() {
        GameObject shot = Instantiate(bullet, firePoint.position, firePoint.rotation);
        shot.GetComponent<Bullet>().firedByPlayer = false;
    }
}
