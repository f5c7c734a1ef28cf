/*
 * A pickup trigger that offers this object to the player root's WeaponPickUp on entry. On exit it
 * withdraws the offer, but only if this object is still the one offered.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour
{
	void OnTriggerEnter (Collider other)
	{
		if (other.transform.root.tag == "Player") {
			WeaponPickUp wp = other.transform.root.GetComponent<WeaponPickUp> ();
			wp.AssignWeapon (this.gameObject);
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.transform.root.tag == "Player") {
			WeaponPickUp wp = other.transform.root.GetComponent<WeaponPickUp> ();
			if (wp.WeaponToPick == this.gameObject) {
				wp.WeaponToPick = null;
			}
		}
	}
}
