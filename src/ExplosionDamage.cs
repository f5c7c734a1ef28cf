/*
 * Applies a one-time blast when the object spawns: Start finds colliders within explosionRadius,
 * scales explosionDamage by distance, and sends each hit down the first matching damage path. The
 * paths cover enemy vehicles, single-player AI, networked players, ragdoll damage, multiplayer AI
 * and a generic ApplyDamage message. Damage runs only when isRemote is false; physics force and
 * particle emission run on every instance. Hits and kills update shared singletons, including
 * capped floating damage texts, and the object then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;

public class ExplosionDamage : MonoBehaviour {
    GameObject player1;
    /// <summary>
    /// Set by the spawning Projectile before Start runs; when true this instance skips all damage
    /// and only plays force and effects.
    /// </summary>
    [HideInInspector]
    public bool isRemote;
    /// <summary>
    /// Radius of both the damage and force spheres, and the distance at which damage falls to zero.
    /// </summary>
    public float explosionRadius = 5;
    public float explosionPower = 10;
    /// <summary>
    /// Damage dealt at zero distance, scaled down linearly toward the radius.
    /// </summary>
    public float explosionDamage = 100;
    /// <summary>
    /// Seconds before the explosion object is destroyed, counted from after the optional emission
    /// pause below.
    /// </summary>
    public float explosionTimeout = 2;

    /// <summary>
    /// Runs once, as a coroutine, before the object's first update, so fields set right after
    /// Instantiate are already seen here.
    /// </summary>
    IEnumerator Start() {
        Vector3 explosionPosition = transform.position;

        // Apply damage to close things
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        // Roots of players already damaged in this blast; only the player branch reads it.
        HashSet<Transform> playersHit = new HashSet<Transform>();
        foreach (Collider hit in colliders) {
            // Distance is measured to the collider's bounds, not its center, so an object whose
            // bounds contain the blast point takes full damage.
            Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);
            // Linear falloff: with radius 5 and damage 100, a hit 2 units away gives 1 - 0.4 =
            // 0.6, so 60 points; at or beyond 5 units it gives 0.
            float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;


            // Only the non-remote instance deals damage, so a networked explosion is not applied
            // once per client. Each collider takes the first branch that matches.
            if (!isRemote) {
                if (hit.transform.GetComponentInParent<VehicleDamage>()) {

                    // A vehicle or helicopter is a target only if its teamName differs from the
                    // local player's TeamName custom property.
                    if (hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<VehicleBehaviour>() && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<VehicleBehaviour>().teamName != (string)PhotonNetwork.player.customProperties["TeamName"] || hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<HelicopterBehaviour>() && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<HelicopterBehaviour>().teamName != (string)PhotonNetwork.player.customProperties["TeamName"]) {
                        
                        // It must also have a PlayerInside that is not the local player, so empty
                        // vehicles take no damage here; the damage is credited to the local
                        // player.
                        if (hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<VehicleBehaviour>() && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<VehicleBehaviour>().PlayerInside && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<VehicleBehaviour>().PlayerInside != RoomMultiplayerMenu.instance.Player || hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<HelicopterBehaviour>() && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<HelicopterBehaviour>().PlayerInside && hit.transform.GetComponentInParent<VehicleDamage>().GetComponent<HelicopterBehaviour>().PlayerInside != RoomMultiplayerMenu.instance.Player) {
                            hit.transform.GetComponentInParent<VehicleDamage>().ApplyDamage(hitPoints, PhotonNetwork.player);
                        }
                    }
                } else if (hit.transform.GetComponent<VehicleDamage>()) {

                    if (hit.transform.GetComponent<VehicleBehaviour>() && hit.transform.GetComponent<VehicleBehaviour>().teamName != (string)PhotonNetwork.player.customProperties["TeamName"] || hit.transform.GetComponent<HelicopterBehaviour>() && hit.transform.GetComponent<HelicopterBehaviour>().teamName != (string)PhotonNetwork.player.customProperties["TeamName"]) {
                        
                        if (hit.transform.GetComponent<VehicleBehaviour>() && hit.transform.GetComponent<VehicleBehaviour>().PlayerInside && hit.transform.GetComponent<VehicleBehaviour>().PlayerInside != RoomMultiplayerMenu.instance.Player || hit.transform.GetComponent<HelicopterBehaviour>() && hit.transform.GetComponent<HelicopterBehaviour>().PlayerInside && hit.transform.GetComponent<HelicopterBehaviour>().PlayerInside != RoomMultiplayerMenu.instance.Player) {
                            hit.transform.GetComponent<VehicleDamage>().ApplyDamage(hitPoints, PhotonNetwork.player);
                        }
                    }
                } else if (hit.transform.tag == "Blood" && hit.transform.root.GetComponent<AI>()) {                       
                    if (hit.transform.gameObject.transform.root.GetComponentInParent<AI>()) {
                        // Any exception in this block is caught and ignored, and the loop moves on
                        // to the next collider.
                        try {
                            AI ai = hit.transform.gameObject.transform.root.GetComponentInParent<AI>();
                            if (ai && ai.health > 0) {
                                // A hit that takes health to zero or below counts as a kill:
                                // KillReward is added to upgrade points and the root is removed
                                // from the spawner's alive list.
                                if (ai.health - hitPoints <= 0) {
                                    ai.ApplyDamage((int)hitPoints);

                                    Singleton<SinglePlayerGameManager>.Instance.upgradePoints += ai.KillReward;
                                    Singleton<AiSpawner>.Instance.aiAlive.Remove(hit.transform.root.gameObject);

                                } else {
                                    ai.ApplyDamage((int)hitPoints);

                                    // Clear up floaters
                                    List<GameObject> dels = new List<GameObject>();
                                    // Destroyed floaters compare as false through Unity's object
                                    // equality, so dead entries are gathered first and removed in
                                    // a second pass, because removing them inside the foreach
                                    // would throw.
                                    foreach (GameObject floater in RoomMultiplayerMenu.instance.floaters) {
                                        if (!floater) {
                                            dels.Add(floater);
                                        }
                                    }
                                    foreach (GameObject go in dels) {
                                        RoomMultiplayerMenu.instance.floaters.Remove(go);
                                    }
                                    dels.Clear();

                                    // At most three floating texts are alive at once; further hits
                                    // show none. The text shows the damage truncated, so 60.7
                                    // becomes + $60.
                                    if (RoomMultiplayerMenu.instance.floaters.Count < 3) {
                                        GameObject floatingText = Instantiate(Singleton<SinglePlayerGameManager>.Instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(hit.transform.gameObject.transform.position), Quaternion.identity, Singleton<SinglePlayerGameManager>.Instance.canvas.transform);
                                        floatingText.GetComponent<FloatingText>().anchorGo = hit.transform.gameObject;
                                        floatingText.GetComponent<Text>().text = "+ $" + (int)hitPoints;
                                        RoomMultiplayerMenu.instance.floaters.Add(floatingText);
                                    }

                                    // Boss AI also adds the non-lethal damage dealt to
                                    // _upgradePoints.
                                    if (hit.transform.gameObject.transform.root.GetComponent<AI>().isBoss) {
                                        Singleton<SinglePlayerGameManager>.Instance._upgradePoints += (int)hitPoints;
                                    }

                                }
                            }
                        } catch {

                        }
                    }
                } else if (hit.transform.root.GetComponent<PlayerNetworkController>() != null) {
                    // In DM every player in range is hit. In other modes only players whose
                    // TeamName differs are hit. Each player is hit once, whatever its colliders.
                    if ((RoomMultiplayerMenu.instance.gameMode == "DM" || (hit.transform.root.gameObject.GetPhotonView().owner.customProperties["TeamName"]).ToString() != (PhotonNetwork.player.customProperties["TeamName"]).ToString()) && playersHit.Add(hit.transform.root)) {
                        hit.transform.root.GetComponent<PlayerNetworkController>().playerDamage.ICEDoDamage(hitPoints);
                    }
                } else if (this.transform.root.gameObject.CompareTag("ExplodingRagdoll") && hit.transform.root.GetComponent<SinglePlayerDamage>()) {
                    // Vehicles and helicopters nobody is driving are skipped; continue moves on to
                    // the next collider, since nothing else follows in this loop.
                    if (hit.transform.root.GetComponent<VehicleBehaviour>() && !hit.transform.root.GetComponent<VehicleBehaviour>().IsBeingDriven || hit.transform.root.GetComponent<HelicopterBehaviour>() && !hit.transform.root.GetComponent<HelicopterBehaviour>().IsBeingDriven) {
                        continue;
                    } else {
                        hit.transform.root.GetComponent<SinglePlayerDamage>().DoDamage((int)hitPoints);
                    }
                } else if (hit.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>()) {
                    // Multiplayer AI with no health left is ignored, so it is not killed twice.
                    if (hit.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health > 0) {
                        if (hit.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health - (int)hitPoints <= 0) {
                            // Damage goes out as a buffered RPC to all clients, so players who
                            // join later replay it too.
                            hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoints);
                            IngameInterface.instance.upgradePoints += hit.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killMoneyReward;
                            GameResources.instance.GetExp(hit.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killXpReward);
                            // The Kills custom property must already hold an int or this cast
                            // throws. The count is raised locally and then pushed with
                            // SetCustomProperties so other clients see it.
                            int kills = (int)PhotonNetwork.player.customProperties["Kills"];
                            kills++;
                            Authentication.instance.MyAccount.kills += 1;
                            PhotonNetwork.player.customProperties["Kills"] = kills;
                            ExitGames.Client.Photon.Hashtable _props = new ExitGames.Client.Photon.Hashtable() { { "Kills", kills } };
                            PhotonNetwork.player.SetCustomProperties(_props);
                            // Every client is told of the AI kill, by player name, through the
                            // room menu's photonView.
                            RoomMultiplayerMenu.instance.photonView.RPC("PlayerKilledAi", PhotonTargets.AllBuffered, PhotonNetwork.player.name);
                            IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();
                        } else {
                            // Non-lethal hit: the same buffered damage RPC, then the same floater
                            // cleanup and three-text cap, using the room menu's prefab and canvas.
                            hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoints);

                            // Clear up floaters
                            List<GameObject> dels = new List<GameObject>();
                            foreach (GameObject floater in RoomMultiplayerMenu.instance.floaters) {
                                if (!floater) {
                                    dels.Add(floater);
                                }
                            }
                            foreach (GameObject go in dels) {
                                RoomMultiplayerMenu.instance.floaters.Remove(go);
                            }
                            dels.Clear();

                            if (RoomMultiplayerMenu.instance.floaters.Count < 3) {
                                GameObject floatingText = Instantiate(RoomMultiplayerMenu.instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(hit.transform.gameObject.transform.position), Quaternion.identity, RoomMultiplayerMenu.instance.canvas.transform);
                                floatingText.GetComponent<FloatingText>().anchorGo = hit.transform.gameObject;
                                floatingText.GetComponent<Text>().text = "+ $" + (int)hitPoints;
                                RoomMultiplayerMenu.instance.floaters.Add(floatingText);
                            }
                            // The damage dealt, truncated, is added to upgrade points and the
                            // label is refreshed.
                            IngameInterface.instance._upgradePoints += (int)hitPoints;
                            IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();
                        }
                    }
                } else {
                    // Fallback: undriven vehicles and helicopters are skipped; others get an
                    // ApplyDamage message with the float damage, and DontRequireReceiver avoids an
                    // error when no handler exists.
                    if (hit.transform.root.GetComponent<VehicleBehaviour>() && !hit.transform.root.GetComponent<VehicleBehaviour>().IsBeingDriven || hit.transform.root.GetComponent<HelicopterBehaviour>() && !hit.transform.root.GetComponent<HelicopterBehaviour>().IsBeingDriven) {
                        continue;
                    } else {
                        hit.SendMessageUpwards("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
                    }
                }

            }
        }

        // Apply a force to any nearby rigidbodies
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        foreach (Collider hit in colliders) {
            if (hit.GetComponent<Rigidbody>()) {
                hit.GetComponent<Rigidbody>().AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3.0f);
            }
        }

        // If there is a particle emitter, make it emit
        if (GetComponent<ParticleEmitter>()) {
            GetComponent<ParticleEmitter>().emit = true;
            yield return new WaitForSeconds(0.5f);
            GetComponent<ParticleEmitter>().emit = false;
        }

        // Destroy the explosion after explosionTimeout
        Destroy(gameObject, explosionTimeout);
    }
}
