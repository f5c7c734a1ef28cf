using UnityEngine;
using System.Collections;

public class WaitForDestroy : Photon.MonoBehaviour {

    /// <summary>
    /// Tick this box if you are attaching this script to a bullet impact or something that wont have a Photon View.
    /// </summary>
    [Tooltip("Tick this boss on objects that wont have a photon view.")]
    public bool escape;

    /// <summary>
    /// How long should the object exist before destruction.
    /// </summary>
    public float lifeTime = 2;

    void Awake() {
        // Outside a room there is no network, so a plain local Destroy is used.
        if (PhotonNetwork.room == null) escape = true;
    }

    // Use this for initialization
    IEnumerator Start() {

        if (!escape && GetComponent<PhotonView>()) {

            // Only the owner network-destroys, which removes the object on every client.
            // Non-owners wait for that removal.
            yield return new WaitForSeconds(lifeTime);

            // If this view belongs to the local player
            if (photonView.isMine) {
                PhotonNetwork.Destroy(photonView);
            }
        } else {
            // A local timed destroy, used for escape objects or objects without a PhotonView.
            Destroy(gameObject, lifeTime);
        }
    }
}
