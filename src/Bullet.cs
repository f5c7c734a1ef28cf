/*
 * Moves a projectile in a straight line each frame and raycasts along the distance it travelled,
 * instead of relying on physics collisions, to find what it hits. On the first hit it pushes any
 * rigidbody, spawns impact effects matched by tag, and then routes damage by target: the player in
 * single-player or multiplayer, hostile vehicles and helicopters, single-player AI, networked AI
 * through Photon RPCs, or other networked players through SendMessageUpwards. Along the way it
 * updates kill rewards, upgrade points, experience and the shared Kills player property, and
 * spawns floating damage text, with at most three labels alive at once. The object destroys itself
 * on a hit, or when its lifetime runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Sits on the projectile's GameObject; its heading is fixed by the transform's forward direction
/// at spawn, because velocity is computed only once in Start.
/// </summary>
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Set by the shooter. False marks an AI shot, which is what lets a hit on a Player-tagged
    /// object or a SinglePlayerDamage receiver hurt it. True makes a struck MultiplayerAi that has
    /// no target turn on the local player.
    /// </summary>
    public bool firedByPlayer;
    /// <summary>
    /// Gates every branch after the single-player receiver check: with the default false, vehicles,
    /// AI and networked players hit by this bullet take no damage and pay no rewards.
    /// </summary>
    [HideInInspector] public bool doDamage = false;

    /// <summary>
    /// World units per second, set once in Start from speed and the spawn-time forward vector.
    /// </summary>
    private Vector3 velocity;
    /// <summary>
    /// Where the bullet should be this frame; advanced by velocity each frame, then clamped to the
    /// hit point on impact.
    /// </summary>
    private Vector3 newPos;
    /// <summary>
    /// Start point of the next frame's raycast, which trails the drawn position by one step.
    /// </summary>
    private Vector3 oldPos;
    /// <summary>
    /// Latched on the first raycast hit; once it is set, Update returns at once, so a bullet never
    /// applies damage twice.
    /// </summary>
    private bool hasHit;

    /// <summary>
    /// Damage passed to SinglePlayerDamage when an AI-fired bullet hits the player or any other
    /// object with that receiver in single-player.
    /// </summary>
    public int damageIfImFiredByAI = 3;
    public int speed = 500;
    /// <summary>
    /// Seconds before the bullet destroys itself even if it never hits anything.
    /// </summary>
    public float life = 3f;
    /// <summary>
    /// Used for hits on an object named Head_jnt, for both AI and MultiplayerAi; the same number is
    /// also paid as upgrade points on non-lethal hits (only on boss AI in single-player).
    /// </summary>
    public int singleplayerAiModeHeadshotDamage = 30;
    /// <summary>
    /// Used for AI and MultiplayerAi hits anywhere other than Head_jnt; like the headshot value, it
    /// doubles as upgrade points on non-lethal hits.
    /// </summary>
    public int singleplayerAiModeDamage = 20;
    /// <summary>
    /// Damage for vehicles, helicopters and networked players, and the number shown on vehicle
    /// floating text.
    /// </summary>
    public int damage = 20;
    /// <summary>
    /// Size of the impulse pushed into a hit rigidbody along the bullet's forward direction.
    /// </summary>
    public int impactForce = 10;
    public bool impactHoles = true;

    /// <summary>
    /// Effect prefabs chosen by name: each entry whose name equals the hit object's tag is spawned,
    /// so several spawn if more than one entry matches.
    /// </summary>
    public List<GameObject> impactObjects = new List<GameObject>();

    /// <summary>
    /// Played at the hit point when a networked player is struck.
    /// </summary>
    public AudioClip HitSound;
    /// <summary>
    /// Played at the bullet's position when a hostile vehicle or helicopter is struck, whether or
    /// not anyone is inside it.
    /// </summary>
    public AudioClip VehicleHitSound;


    // Use this for initialization
    void Start()
    {
        // Both ends start at the spawn point, so the first frame's ray covers exactly one step.
        newPos = transform.position;
        oldPos = newPos;
        // Rotating the object later does not steer the bullet, though the impulse applied on a hit
        // uses the forward direction at that moment.
        velocity = speed * transform.forward;
        // Timed self-destruct; a hit destroys the object sooner.
        Destroy(gameObject, life);
    }

    // Update is called once per frame
    void Update()
    {
        if (hasHit)
            return;
        // Velocity is per second, so scaling by Time.deltaTime keeps the travel independent of
        // frame rate.
        newPos += (velocity * Time.deltaTime);
        RaycastHit info;
        Vector3 rayDir = newPos - oldPos;
        float magnitude = rayDir.magnitude;
        // The length check skips the cast when the bullet has not moved since oldPos, as on
        // consecutive frames with zero deltaTime.
        if (magnitude > 0 && Physics.Raycast(oldPos, rayDir, out info, magnitude))
        {
            // Clamped so that the bullet's last drawn position is the impact point rather than
            // past it.
            newPos = info.point;
            hasHit = true;
            // Turns the effect's up axis onto the surface normal, so spawned impact effects face
            // out of the surface.
            Quaternion quat = Quaternion.FromToRotation(Vector3.up, info.normal);

            if (info.rigidbody)
            {
                // The push follows the bullet's facing, not the raycast direction.
                info.rigidbody.AddForce(transform.forward * impactForce, ForceMode.Impulse);
            }

            if (impactHoles)
            {
                for (int i = 0; i < impactObjects.Count; i++)
                {
                    if (info.transform.tag == impactObjects[i].name)
                    {
                        // Each matching effect is placed at the contact point with the
                        // normal-aligned rotation.
                        Instantiate(impactObjects[i], info.point, quat);
                    }
                }
            }
            // Unity defers Destroy to the end of the frame, so the damage routing below still runs
            // with this object alive.
            Destroy(gameObject);
            // An AI-fired bullet hitting the player. In single-player (menu inactive) it goes
            // through SinglePlayerDamage unless the bullet is the knife clone; otherwise,
            // including the knife in single-player, a PlayerDamage component takes a fixed 10.
            if (info.transform.tag == "Player" && !firedByPlayer)
            {

                if (!RoomMultiplayerMenu.instance.isActiveAndEnabled && gameObject.name != "KnifeDamage 1(Clone)")
                {
                    // Expects the player's root to carry SinglePlayerDamage, since the lookup is
                    // used directly.
                    info.transform.root.GetComponent<SinglePlayerDamage>().DoDamage(damageIfImFiredByAI);
                }
                else if (info.transform.root.GetComponent<PlayerDamage>())
                {
                    info.transform.root.GetComponent<PlayerDamage>().ICEDoDamage(10);
                }
            }

            // A "Player"-tagged hit already took its damage above; only the knife, which skips that, takes it here.
            if (!RoomMultiplayerMenu.instance.isActiveAndEnabled && info.transform.root.GetComponentInChildren<SinglePlayerDamage>() && !firedByPlayer && (info.transform.tag != "Player" || gameObject.name == "KnifeDamage 1(Clone)"))
            {
                // Searched among the root's children, so a hit on any child collider reaches the
                // receiver.
                info.transform.root.GetComponentInChildren<SinglePlayerDamage>().DoDamage(damageIfImFiredByAI);
            }
            else if (info.transform.tag != "Player" && doDamage)
            {
                // root finds VehicleDamage on the hit object or any of its parents; vehicleDamage
                // looks only at the hit object, and its branch is used only when root is null.
                VehicleDamage root = info.transform.GetComponentInParent<VehicleDamage>();
                VehicleDamage vehicleDamage = info.transform.GetComponent<VehicleDamage>();
                if (root != null)
                {
                    VehicleBehaviour veh = root.GetComponent<VehicleBehaviour>();
                    HelicopterBehaviour hel = root.GetComponent<HelicopterBehaviour>();

                    // True only for a hostile vehicle that has an occupant; an empty hostile
                    // vehicle still plays the hit sound but takes no damage.
                    bool isEnemy = false;

                    // Hostile means a team other than the local player's TeamName property, or any
                    // vehicle in DM mode. The car is tested first, so an object with both
                    // components is judged as a helicopter only if the car test fails.
                    if (veh != null && (veh.teamName != (string)PhotonNetwork.player.customProperties["TeamName"] || (string)PhotonNetwork.room.customProperties["GameMode"] == "DM"))
                    {
                        if (veh.PlayerInside)
                            isEnemy = true;
                        Audio.instance.PlaySound(VehicleHitSound, 1f, transform.position);
                    }
                    else if (hel != null && (hel.teamName != (string)PhotonNetwork.player.customProperties["TeamName"] || (string)PhotonNetwork.room.customProperties["GameMode"] == "DM"))
                    {
                        if (hel.PlayerInside)
                            isEnemy = true;
                        Audio.instance.PlaySound(VehicleHitSound, 1f, transform.position);
                    }

                    if (isEnemy)
                    {
                        // The local player's own vehicle is never damaged, even in DM.
                        if ((veh && veh.PlayerInside && veh.PlayerInside != RoomMultiplayerMenu.instance.Player) || (hel && hel.PlayerInside && hel.PlayerInside != RoomMultiplayerMenu.instance.Player))
                        {
                            // The label spawns at the hit object's screen position and is tied to
                            // that object through FloatingText.anchorGo.
                            GameObject floater = Instantiate(RoomMultiplayerMenu.instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity);
                            floater.transform.SetParent(RoomMultiplayerMenu.instance.canvas.transform);
                            floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                            floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + damage;
                            // Damage is credited to the local Photon player.
                            root.ApplyDamage(damage, PhotonNetwork.player);
                        }
                    }
                }

                else if (vehicleDamage != null)
                {
                    VehicleBehaviour veh = vehicleDamage.GetComponent<VehicleBehaviour>();
                    HelicopterBehaviour hel = vehicleDamage.GetComponent<HelicopterBehaviour>();

                    bool isEnemy = false;

                    // This test has no DM exception, so a vehicle on the local player's team is
                    // never hostile here.
                    if (veh != null && veh.teamName != (string)PhotonNetwork.player.customProperties["TeamName"])
                    {
                        if (veh.PlayerInside)
                            isEnemy = true;
                        Audio.instance.PlaySound(VehicleHitSound, 1f, transform.position);
                    }
                    else if (hel != null && hel.teamName != (string)PhotonNetwork.player.customProperties["TeamName"])
                    {
                        if (hel.PlayerInside)
                            isEnemy = true;
                        Audio.instance.PlaySound(VehicleHitSound, 1f, transform.position);
                    }

                    if (isEnemy)
                    {
                        if ((veh && veh.PlayerInside && veh.PlayerInside != RoomMultiplayerMenu.instance.Player) || (hel && hel.PlayerInside && hel.PlayerInside != RoomMultiplayerMenu.instance.Player))
                        {
                            GameObject floater = Instantiate(RoomMultiplayerMenu.instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity, RoomMultiplayerMenu.instance.canvas.transform);
                            floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                            floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + damage;
                            vehicleDamage.ApplyDamage(damage, PhotonNetwork.player);
                        }
                    }
                }
                else if (info.transform.tag == "Blood" && info.transform.gameObject.transform.root.GetComponentInParent<AI>())
                {
                    // Single-player AI: the hit collider must be tagged Blood and the hierarchy
                    // root must carry AI. The root has no parent, so GetComponentInParent there
                    // reads the root's own component. A Head_jnt hit uses the headshot damage, and
                    // any other hit uses the body damage.
                    if (info.transform.gameObject.name == "Head_jnt")
                    {
                        // Lethality is checked before damage is applied: with health 25 and
                        // headshot damage 30, 25 - 30 = -5 <= 0, so this takes the kill path.
                        if (info.transform.gameObject.transform.root.GetComponentInParent<AI>().health - singleplayerAiModeHeadshotDamage <= 0)
                        {
                            // Requiring health above zero keeps an AI that is already dead from
                            // paying its reward again; a hit on an AI with 0 health does nothing
                            // at all.
                            if (info.transform.gameObject.transform.root.GetComponentInParent<AI>().health > 0)
                            {
                                info.transform.root.GetComponentInChildren<AI>().ApplyDamage(singleplayerAiModeHeadshotDamage);
                                SinglePlayerGameManager.Instance.headshot = true;
                                SinglePlayerGameManager.Instance.upgradePoints += info.transform.gameObject.transform.root.GetComponentInParent<AI>().HeadshotReward;                     
                                // Drops the AI from the spawner's aiAlive list at the moment of
                                // the kill.
                                AiSpawner.Instance.aiAlive.Remove(info.transform.root.gameObject);
                            }
                        }
                        else
                        {
                            info.transform.root.GetComponentInChildren<AI>().ApplyDamage(singleplayerAiModeHeadshotDamage);
                            // A non-lethal hit also calls React on the AI.
                            info.transform.root.GetComponentInChildren<AI>().React();
                            // Prunes labels whose objects were destroyed (Unity reports those as
                            // equal to null) in a separate loop, because removing from a List
                            // inside its own foreach throws.
                            List<GameObject> toRemove = new List<GameObject>();
                            foreach (GameObject i in RoomMultiplayerMenu.instance.floaters)
                            {
                                if (i == null)
                                {
                                    toRemove.Add(i);
                                }
                            }
                            foreach (GameObject i in toRemove)
                            {
                                RoomMultiplayerMenu.instance.floaters.Remove(i);
                            }
                            toRemove.Clear();
                            // Caps live labels at three; hits beyond that show no text. The list
                            // lives on RoomMultiplayerMenu even though the prefab and canvas here
                            // come from SinglePlayerGameManager.
                            if (RoomMultiplayerMenu.instance.floaters.Count < 3)
                            {
                                GameObject floater = Instantiate(SinglePlayerGameManager.Instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity, SinglePlayerGameManager.Instance.canvas.transform);
                                floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                                floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + singleplayerAiModeHeadshotDamage;
                                RoomMultiplayerMenu.instance.floaters.Add(floater);
                            }
                            // Bosses pay the damage dealt as upgrade points on every non-lethal
                            // hit; a kill pays HeadshotReward or KillReward instead.
                            if (info.transform.gameObject.transform.root.GetComponent<AI>().isBoss)
                            {
                                SinglePlayerGameManager.Instance._upgradePoints += singleplayerAiModeHeadshotDamage;
                            }
                        }                              
                    }
                    else
                    {
                        // Same lethality test as the headshot path, using body damage; for
                        // example, health 15 minus 20 gives -5, so this is a kill.
                        if (info.transform.gameObject.transform.root.GetComponentInParent<AI>().health - singleplayerAiModeDamage <= 0)
                        {
                            if (info.transform.gameObject.transform.root.GetComponentInParent<AI>().health > 0)
                            {
                                info.transform.gameObject.transform.root.GetComponentInParent<AI>().ApplyDamage(singleplayerAiModeDamage);
                                // Body kills pay KillReward and do not set the headshot flag.
                                SinglePlayerGameManager.Instance.upgradePoints += info.transform.gameObject.transform.root.GetComponentInParent<AI>().KillReward;
                                AiSpawner.Instance.aiAlive.Remove(info.transform.root.gameObject);
                            }
                        }
                        else
                        {
                            info.transform.gameObject.transform.root.GetComponentInParent<AI>().ApplyDamage(singleplayerAiModeDamage);
                            info.transform.root.GetComponentInChildren<AI>().React();
                            List<GameObject> toRemove = new List<GameObject>();
                            foreach (GameObject i in RoomMultiplayerMenu.instance.floaters)
                            {
                                if (i == null)
                                {
                                    toRemove.Add(i);
                                }
                            }
                            foreach (GameObject i in toRemove)
                            {
                                RoomMultiplayerMenu.instance.floaters.Remove(i);
                            }
                            toRemove.Clear();
                            if (RoomMultiplayerMenu.instance.floaters.Count < 3)
                            {
                                GameObject floater = Instantiate(SinglePlayerGameManager.Instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity, SinglePlayerGameManager.Instance.canvas.transform);
                                floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                                floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + singleplayerAiModeDamage;
                                RoomMultiplayerMenu.instance.floaters.Add(floater);
                            }
                            if (info.transform.gameObject.transform.root.GetComponent<AI>().isBoss)
                            {
                                SinglePlayerGameManager.Instance._upgradePoints += singleplayerAiModeDamage;
                            }
                        }
                    }
                }
                else if (info.transform.root.GetComponent<MultiplayerAi>())
                {
                    // A player's shot gives an idle networked AI the local player as its target
                    // and switches it to Attack; an AI that already has a target keeps it.
                    if (firedByPlayer)
                    {
                        MultiplayerAi ai = info.transform.root.GetComponent<MultiplayerAi>();
                        if (ai.objectToAttack == null && firedByPlayer)
                        {
                            ai.objectToAttack = RoomMultiplayerMenu.instance.Player;
                            ai.state = States.Attack;
                        }
                    }
                    
                    // Networked AI mirrors the single-player split: Head_jnt uses the headshot
                    // damage, and any other hit uses the body damage.
                    if (info.transform.gameObject.name == "Head_jnt")
                    {
                        if (info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health - singleplayerAiModeHeadshotDamage <= 0)
                        {
                            if(info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health > 0)
                            {
                                // AllBuffered runs ApplyDamage on every client and replays it for
                                // players who join later, so all copies of the AI apply the same
                                // damage.
                                info.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, singleplayerAiModeHeadshotDamage);
                                IngameInterface.instance.headshot = true;
                                IngameInterface.instance.upgradePoints += info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killHeadshotMoneyReward;
                                GameResources.instance.GetExp(info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killHeadshotXpReward);
                                // Expects Kills to already hold an int in the local player's
                                // properties, because unboxing a missing entry throws. The new
                                // count is written locally and also sent through
                                // SetCustomProperties so other clients receive it.
                                int kills = (int)PhotonNetwork.player.customProperties["Kills"];
                                kills++;
                                // The account's KillZombieSp counter also rises on this networked
                                // kill.
                                Authentication.instance.MyAccount.KillZombieSp++;
                                PhotonNetwork.player.customProperties["Kills"] = kills;
                                Hashtable properties = new Hashtable { { "Kills", kills } };
                                PhotonNetwork.player.SetCustomProperties(properties);
                                // Sends PlayerKilledAi with the local player's name to all
                                // clients, buffered for later joiners.
                                RoomMultiplayerMenu.instance.photonView.RPC("PlayerKilledAi",PhotonTargets.AllBuffered, PhotonNetwork.player.name);
                                IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();

                            }
                        }
                        else
                        {
                            // A non-lethal headshot sends its damage the same buffered way, then
                            // shows a label under the same three-label cap.
                            info.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, singleplayerAiModeHeadshotDamage);
                            List<GameObject> toRemove = new List<GameObject>();
                            foreach (GameObject i in RoomMultiplayerMenu.instance.floaters)
                            {
                                if (i == null)
                                {
                                    toRemove.Add(i);
                                }
                            }
                            foreach (GameObject i in toRemove)
                            {
                                RoomMultiplayerMenu.instance.floaters.Remove(i);
                            }
                            toRemove.Clear();
                            if (RoomMultiplayerMenu.instance.floaters.Count < 3)
                            {
                                GameObject floater = Instantiate(RoomMultiplayerMenu.instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity, RoomMultiplayerMenu.instance.canvas.transform);
                                floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                                floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + singleplayerAiModeHeadshotDamage;
                                RoomMultiplayerMenu.instance.floaters.Add(floater);
                            }
                            // Every non-lethal hit on a networked AI pays the damage number as
                            // upgrade points, with no boss check.
                            IngameInterface.instance._upgradePoints += singleplayerAiModeHeadshotDamage;
                            IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();
                        }
                    }
                    else
                    {
                        if (info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health - singleplayerAiModeDamage <= 0)
                        {
                            if (info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().health > 0)
                            {
                                // The body kill repeats the headshot kill steps but pays
                                // killMoneyReward and killXpReward and leaves the headshot flag
                                // unset.
                                info.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, singleplayerAiModeDamage);
                                IngameInterface.instance.upgradePoints += info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killMoneyReward;
                                IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();
                                GameResources.instance.GetExp(info.transform.gameObject.transform.root.GetComponentInParent<MultiplayerAi>().killXpReward);
                                int kills = (int)PhotonNetwork.player.customProperties["Kills"];
                                kills++;
                                Authentication.instance.MyAccount.KillZombieSp++;
                                PhotonNetwork.player.customProperties["Kills"] = kills;
                                Hashtable properties = new Hashtable { { "Kills", kills } };
                                PhotonNetwork.player.SetCustomProperties(properties);
                                RoomMultiplayerMenu.instance.photonView.RPC("PlayerKilledAi", PhotonTargets.AllBuffered, PhotonNetwork.player.name);

                            }
                        }
                        else
                        {
                            // A non-lethal body hit on a networked AI: buffered damage, a capped
                            // label, then upgrade points equal to the body damage.
                            info.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, singleplayerAiModeDamage);
                            List<GameObject> toRemove = new List<GameObject>();
                            foreach (GameObject i in RoomMultiplayerMenu.instance.floaters)
                            {
                                if (i == null)
                                {
                                    toRemove.Add(i);
                                }
                            }
                            foreach (GameObject i in toRemove)
                            {
                                RoomMultiplayerMenu.instance.floaters.Remove(i);
                            }
                            toRemove.Clear();
                            if (RoomMultiplayerMenu.instance.floaters.Count < 3)
                            {
                                GameObject floater = Instantiate(RoomMultiplayerMenu.instance.floatingDamageTextPrefab, Camera.main.WorldToScreenPoint(info.transform.gameObject.transform.position), Quaternion.identity, RoomMultiplayerMenu.instance.canvas.transform);
                                floater.GetComponent<FloatingText>().anchorGo = info.transform.gameObject;
                                floater.GetComponent<UnityEngine.UI.Text>().text = "+ $" + singleplayerAiModeDamage;
                                RoomMultiplayerMenu.instance.floaters.Add(floater);
                            }
                            IngameInterface.instance._upgradePoints += singleplayerAiModeDamage;
                            IngameInterface.instance.upgradePointsText.text = "Upgrade points: " + IngameInterface.instance._upgradePoints.ToString();
                        }
                    }
                }
                else if (info.collider.GetComponentInParent<PlayerNetworkController>() != null)
                {
                    // Other networked players: the hit sound always plays, but no damage is sent
                    // in the WaveZombies mode.
                    Audio.instance.PlaySound(HitSound, 1f, info.point);
                    if (RoomMultiplayerMenu.instance.gameMode != "WaveZombies")
                    {
                        // Calls ApplyDamage on scripts of the hit object and on each of its
                        // ancestors; DontRequireReceiver keeps the call silent if none of them has
                        // the method.
                        info.transform.SendMessageUpwards("ApplyDamage", damage,
                            SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            // Runs for every hit, whichever branch above ran or if none did.
            if (info.collider.GetComponent<SpawnProtection>() != null)
            {
                info.collider.GetComponent<SpawnProtection>().GetHit();
            }
            Destroy(gameObject, 1f);
        }
        // oldPos takes the position drawn before this frame's move, so next frame's ray starts one
        // step behind the bullet and covers its last two steps. At speed 500 and a 0.02 s frame
        // that is a 20-unit ray, which still hits an enemy that walked onto the bullet's last point.
        oldPos = transform.position;
        // On the hit frame this is the clamped impact point.
        transform.position = newPos;
    }
}
