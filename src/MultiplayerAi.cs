/*
 * Drives a networked enemy whose decisions run only on the Photon master client. Update steps an
 * Idle or Attack state: Idle wanders between random NavMesh points and picks a player, and Attack
 * chases that player and then either strikes in melee or fires bursts once raycasts confirm a
 * clear line to a player. Other clients keep the NavMeshAgent off and follow the position,
 * rotation and animation clip name streamed by OnPhotonSerializeView. Sounds and gun bursts are
 * sent as RPCs, and incoming damage arrives through the ApplyDamage RPC. The isAttacking flag is
 * shared by the attack coroutines and blocks a new attack until one of them clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(NavMeshAgent))]
public class MultiplayerAi : Photon.MonoBehaviour {
    public bool patrols = false;
    public bool usesGuns = false;
    public bool isBoss = false;

    public GameObject ragdoll;

    public int health = 100;
    public int damage;
    public int killMoneyReward = 100;
    public int killXpReward = 10;
    public int killHeadshotMoneyReward = 100;
    public int killHeadshotXpReward = 10;
    public float defaultSpeed;

    public bool run = false;
    public float runSpeed = 5f;
    public float distanceToWalk = 10f;
    public int distanceToNextPatrolPoint;

    public List<GameObject> floaters = new List<GameObject>();

    public GameObject objectToAttack = null;

    public States state = States.Idle;

    public Animation animation = null;

    private NavMeshAgent navMeshAgent = null;

    /// <summary>
    /// Sentinel with negative infinity on every axis, meaning no streamed position has arrived yet;
    /// the first received position is applied directly instead of being interpolated toward.
    /// </summary>
    private Vector3 realPosition = new Vector3(Mathf.NegativeInfinity, Mathf.NegativeInfinity, Mathf.NegativeInfinity);

    /// <summary>
    /// Stopping distance the agent had at Awake; it is restored after the gun branch lowers the
    /// agent's stopping distance to 1 to close in.
    /// </summary>
    private float orignStopDist = 0f;

    public Clip[] clips;
    /// <summary>
    /// Chosen once by GetClip and then reused, so this AI keeps the same walk clip and walk speed
    /// for its whole life.
    /// </summary>
    private WalkClip walkClip;

    public WalkClip[] walkClips;
    public AttackClip[] attackClips;

    /// <summary>
    /// Set by GetClip each time an attack clip is drawn; DoAttack waits this long before landing
    /// the hit, and Escape polls over the same span.
    /// </summary>
    private float secondsToDoAttack = 0f;

    public int bulletsPerSpree = 3;

    /// <summary>
    /// True while a melee attack or gun burst is in progress; no new one starts until ToggleAttack,
    /// Escape, DoAttack's range check or the burst coroutine clears it.
    /// </summary>
    private bool isAttacking = false;
    /// <summary>
    /// Limits the hit reaction to the first non-lethal hit; nothing clears it.
    /// </summary>
    private bool reactedOnce = false;

    public float soundVolume;
    /// <summary>
    /// Serves both as the radius inside which a patrolling AI notices a player and as the range for
    /// playing and de-duplicating the aggro sound.
    /// </summary>
    public float aggroSoundDistance;

    public AudioClip hitReactSound;
    public AudioClip[] attackSounds;
    private AudioClip attackSound;
    public AudioClip[] aggroSounds;
    private AudioClip aggroSound;

    void Awake() {
        // Outside a Photon room the component disables and removes itself, so none of the AI runs
        // offline.
        if (PhotonNetwork.room == null) {
            this.enabled = false;
            Destroy(this);
            return;
        }
        navMeshAgent = GetComponent<NavMeshAgent>();
        defaultSpeed = navMeshAgent.speed;
        orignStopDist = navMeshAgent.stoppingDistance;

        if (animation == null) {
            animation = GetComponentInChildren<Animation>(true);
        }

        // Only the master moves the agent; elsewhere the agent is switched off and the transform
        // follows streamed data.
        if (!PhotonNetwork.isMasterClient) {
            navMeshAgent.enabled = false;
        } else {
            // The master draws the clip indices and sends them as buffered RPCs, so every client,
            // including one that joins later, stores the same attack and aggro sounds.
            int attackSoundIndex = UnityEngine.Random.Range(0, attackSounds.Length);
            int aggroSoundIndex = UnityEngine.Random.Range(0, aggroSounds.Length);
            photonView.RPC("SetAttackSound", PhotonTargets.AllBuffered, attackSoundIndex);
            photonView.RPC("SetAggroSound", PhotonTargets.AllBuffered, aggroSoundIndex);
        }
    }

    [PunRPC]
    void SetAttackSound(int i) {
        attackSound = attackSounds[i];
    }

    [PunRPC]
    void SetAggroSound(int i) {
        aggroSound = aggroSounds[i];
    }

    void Update() {
        if (PhotonNetwork.isMasterClient) {
            // A dead AI or an agent not on a NavMesh does nothing; a state outside the switch,
            // such as nul during a hit reaction, also does nothing.
            if (health <= 0 || !navMeshAgent.isOnNavMesh) {
                return;
            }
            switch (state) {
                case States.Idle:
                    OnUpdateIdle();
                    break;
                case States.Attack:
                    OnUpdateAttack();
                    break;
            }
        } else {
            // The lerp factor is deltaTime times agent speed: at 60 fps with speed 3.5, each frame
            // closes about 6% of the remaining gap.
            if (!realPosition.Equals(new Vector3(Mathf.NegativeInfinity, Mathf.NegativeInfinity, Mathf.NegativeInfinity))) {
                transform.position = Vector3.Lerp(transform.position, realPosition, Time.deltaTime * navMeshAgent.speed);
            }
        }
    }

    private void OnUpdateIdle() {
        // LookRotation needs a non-zero direction, so turning is skipped when the agent's next
        // corner is its own position.
        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero) {
            Quaternion newRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            // Dropping the x and z parts keeps only the turn around the vertical axis, so the body
            // does not tilt toward higher or lower points.
            newRotation.x = 0f;
            newRotation.z = 0f;
            // Slerp clamps its factor to 1: with angularSpeed 120 and a 0.016 s frame the factor
            // is about 1.9, so the turn completes in one frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, navMeshAgent.angularSpeed * Time.deltaTime);
        }
        // While the agent still has ground to cover it plays Run or Walk; once it is within
        // stopping distance it is given a new random patrol point.
        if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance) {
            if (run) {
                animation.clip = GetClip("Run").animationClip;
                animation.Play();
                navMeshAgent.speed = runSpeed;
            } else {
                animation.clip = GetClip("Walk").animationClip;
                animation.Play();
                navMeshAgent.speed = defaultSpeed;
            }
        } else {
            Vector3 point;
            RandomPointOnNavMesh(transform.position, distanceToNextPatrolPoint, out point);

            navMeshAgent.SetDestination(point);
        }

        // With several players, the AI targets the nearest non-null entry in the spectator
        // manager's list; with one player, it targets the local player held by
        // RoomMultiplayerMenu.
        if (PhotonNetwork.room.playerCount != 1) {
            GameObject closestObj = null;
            foreach (GameObject go in WaveHumanSpectatorManager.instance.players) {
                if (go != null && (closestObj == null || Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, closestObj.transform.position))) {
                    closestObj = go;
                }
            }
            if (closestObj != null) {
                // A patrolling AI only picks up a target inside aggroSoundDistance; any other AI
                // targets the nearest player at any range.
                if (patrols) {
                    if (Vector3.Distance(closestObj.transform.position, transform.position) <= aggroSoundDistance) {
                        objectToAttack = closestObj;
                    }
                } else {
                    objectToAttack = closestObj;
                }
            }
        } else {
            if (patrols) {
                if (RoomMultiplayerMenu.instance.Player != null && Vector3.Distance(RoomMultiplayerMenu.instance.Player.transform.position, transform.position) <= aggroSoundDistance) {
                    objectToAttack = RoomMultiplayerMenu.instance.Player;
                }
            } else {
                if (RoomMultiplayerMenu.instance.Player != null) {
                    objectToAttack = RoomMultiplayerMenu.instance.Player;
                }
            }
        }

        // A found target switches the AI to Attack and restores the stopping distance that the gun
        // branch may have lowered.
        if (objectToAttack != null) {
            state = States.Attack;
            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.stoppingDistance = orignStopDist;
        }
    }

    bool once = false;
    GameObject lastGo = null;

    private void OnUpdateAttack() {
        if (PhotonNetwork.room.playerCount != 1) {
            foreach (GameObject go in WaveHumanSpectatorManager.instance.players) {
                // The loop takes the first player closer than the current target and stops there,
                // so the new target is not always the closest one; a missing target is filled with
                // the current entry.
                if (objectToAttack != null && go != null && Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, objectToAttack.transform.position)) {
                    objectToAttack = go;
                    state = States.Attack;
                    navMeshAgent.SetDestination(objectToAttack.transform.position);
                    navMeshAgent.stoppingDistance = orignStopDist;
                    break;
                } else {
                    if (objectToAttack == null) {
                        objectToAttack = go;
                    }
                }
            }
        }

        lastGo = objectToAttack;

        // Resetting this every frame makes the range test below use the configured distance; the
        // gun branch may lower it to 1 for the rest of the frame so the agent keeps closing in.
        navMeshAgent.stoppingDistance = orignStopDist;

        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero) {
            Quaternion newRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            newRotation.x = 0f;
            newRotation.z = 0f;
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, navMeshAgent.angularSpeed * Time.deltaTime);
        }

        // A target that was destroyed, or never found, sends the AI back to Idle wandering.
        if (objectToAttack == null) {
            state = States.Idle;
            return;
        }
        if (Vector3.Distance(transform.position, objectToAttack.transform.position) > navMeshAgent.stoppingDistance) {
            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.Resume();
            // With run on and distanceToWalk 10, a target 14 units away gives Run at runSpeed, and
            // one 8 units away gives Walk at the walk speed.
            if (run && Vector3.Distance(transform.position, objectToAttack.transform.position) > distanceToWalk) {
                animation.clip = GetClip("Run").animationClip;
                animation.Play();
                navMeshAgent.speed = runSpeed;
            } else {
                animation.clip = GetClip("Walk").animationClip;
                animation.Play();
                navMeshAgent.speed = defaultSpeed;
            }

            // The aggro sound is tried once per AI, and it is skipped when any AudioSource within
            // aggroSoundDistance already holds the same clip, so nearby AIs do not stack it.
            if (!once && Vector3.Distance(transform.position, objectToAttack.transform.position) < aggroSoundDistance) {
                once = true;
                bool soundIsPlaying = false;
                foreach (AudioSource a in FindObjectsOfType<AudioSource>()) {
                    if (a.clip == aggroSound && Vector3.Distance(a.gameObject.transform.position, transform.position) < aggroSoundDistance) {
                        soundIsPlaying = true;
                    }
                }
                if (!soundIsPlaying) {
                    photonView.RPC("PlaySound", PhotonTargets.AllBuffered, "Aggro");
                }
            }
        } else {
            // This runs every frame while the target is in range; DoAttack's isAttacking guard
            // lets only one strike run at a time.
            if (!usesGuns) {
                navMeshAgent.Stop();
                StartCoroutine(DoAttack());
            } else {
                if (!once && Vector3.Distance(transform.position, objectToAttack.transform.position) < aggroSoundDistance) {
                    once = true;
                    bool soundIsPlaying = false;
                    foreach (AudioSource a in FindObjectsOfType<AudioSource>()) {
                        if (a.clip == aggroSound && Vector3.Distance(a.gameObject.transform.position, transform.position) < aggroSoundDistance) {
                            soundIsPlaying = true;
                        }
                    }
                    if (!soundIsPlaying) {
                        photonView.RPC("PlaySound", PhotonTargets.AllBuffered, "Aggro");
                    }
                }

                WeaponSync ws = gameObject.transform.GetComponentInChildren<WeaponSync>();
                // The target is aimed at half its CharacterController height above its origin, for
                // example 1 unit up for a height of 2, so the target must have a
                // CharacterController.
                Vector3 posToShootAt = objectToAttack.transform.position;
                posToShootAt += new Vector3(0f, objectToAttack.GetComponent<CharacterController>().height / 2f, 0f);

                RaycastHit firstHit;
                // The first ray follows the line to the target and reaches only the stopping
                // distance plus 1, so it confirms that a player is both close and unobstructed.
                Physics.Raycast(ws.firePoint.position, posToShootAt - ws.firePoint.position, out firstHit, navMeshAgent.stoppingDistance + 1f);
                Debug.DrawLine(ws.firePoint.position, ws.firePoint.position + (posToShootAt - ws.firePoint.position) * (navMeshAgent.stoppingDistance + 1f), Color.green);
                // Firing needs the target within 90 degrees of the AI's forward direction and a
                // first hit whose root has PlayerDamage; otherwise the AI walks closer.
                if (Vector3.Angle(transform.forward, objectToAttack.transform.position - transform.position) <= 90f && firstHit.transform != null && firstHit.transform.root.transform.GetComponent<PlayerDamage>() != null) {
                    navMeshAgent.Stop();
                    if (usesGuns) {
                        transform.LookAt(objectToAttack.transform.position);
                        ws.firePoint.transform.LookAt(posToShootAt);
                    }

                    ws = gameObject.transform.GetComponentInChildren<WeaponSync>();

                    RaycastHit realFinalHit;
                    // After turning the fire point, a second ray along its actual forward
                    // direction checks that the muzzle itself points at a player before the burst
                    // starts.
                    Physics.Raycast(ws.firePoint.transform.position, ws.firePoint.transform.forward, out realFinalHit, navMeshAgent.stoppingDistance + 1f);
                    Debug.DrawLine(ws.firePoint.transform.position, ws.firePoint.transform.position + (ws.firePoint.transform.forward) * (navMeshAgent.stoppingDistance + 1f), Color.red);
                    if (realFinalHit.transform != null && realFinalHit.transform.root.transform.GetComponent<PlayerDamage>() != null) {
                        if (!isAttacking) {
                            isAttacking = true;
                            // The burst is sent to all clients so each one plays the shots; Ggo
                            // clears isAttacking after the reload and a pause.
                            photonView.RPC("GGO", PhotonTargets.All);
                        }
                        navMeshAgent.stoppingDistance = orignStopDist;
                    } else {
                        // Lowering the stopping distance to 1 makes the agent move nearer, to get
                        // a clear shot.
                        navMeshAgent.stoppingDistance = 1f;
                        navMeshAgent.SetDestination(objectToAttack.transform.position);
                        navMeshAgent.Resume();
                    }
                } else {
                    navMeshAgent.stoppingDistance = 1f;
                    navMeshAgent.SetDestination(objectToAttack.transform.position);
                    navMeshAgent.Resume();
                    if (run && Vector3.Distance(transform.position, objectToAttack.transform.position) > distanceToWalk) {
                        animation.clip = GetClip("Run").animationClip;
                        animation.Play();
                        navMeshAgent.speed = runSpeed;
                    } else {
                        animation.clip = GetClip("Walk").animationClip;
                        animation.Play();
                        navMeshAgent.speed = defaultSpeed;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void GGO() {
        // Every client runs the burst from its own copy of the weapon.
        StartCoroutine(Ggo());
    }

    /// <summary>
    /// Fires bulletsPerSpree shots 0.1 s apart, plays Reload, waits the clip length divided by its
    /// speed plus 2 s, then clears isAttacking. With 3 shots and a 1.5 s reload at speed 1, bursts
    /// start about 3.8 s apart.
    /// </summary>
    private IEnumerator Ggo(WeaponSync ws = null) {
        if (ws == null) {
            ws = transform.root.GetComponentInChildren<WeaponSync>();
        }
        for (int i = 0; i < bulletsPerSpree; i++) {
            ws.Fire();
            yield return new WaitForSeconds(0.1f);
        }
        animation.clip = GetClip("Reload").animationClip;
        animation.Play();
        yield return new WaitForSeconds((GetClip("Reload").animationClip.length / GetClip("Reload").speed));
        yield return new WaitForSeconds(2f);
        isAttacking = false;
    }

    /// <summary>
    /// Melee strike: plays a random attack clip, starts the timers that can cancel it, waits
    /// secondsToDoAttack, and deals damage only if the AI is still attacking this target within
    /// stopping distance.
    /// </summary>
    private IEnumerator DoAttack() {
        if (objectToAttack == null) {
            yield break;
        }
        if (!isAttacking) {
            isAttacking = true;
            if (usesGuns) {
                animation.clip = GetClip("Attack").animationClip;
                animation.Play();
                Debug.Log("why");
                Fire();
            } else {
                // GetClip("Attack") sets secondsToDoAttack, so it has to run before Escape copies
                // that value and before the wait below.
                animation.clip = GetClip("Attack").animationClip;
                animation.Play();
                StartCoroutine(ToggleAttack());
                StartCoroutine(Escape());

                yield return new WaitForSeconds(secondsToDoAttack);

                if (navMeshAgent.isOnNavMesh) {
                    // Escape or ToggleAttack may already have cleared isAttacking; either way, a
                    // target out of reach when the wait ends takes no damage.
                    if (state == States.Attack && objectToAttack != null && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance && isAttacking) {
                        photonView.RPC("PlaySound", PhotonTargets.All, "Attack");
                        if (objectToAttack != null && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance) {
                            objectToAttack.GetComponent<PlayerDamage>().ICEDoDamage(damage);
                        }
                    } else {
                        isAttacking = false;
                    }
                }
            }
        }
    }

    [PunRPC]
    private IEnumerator Fire(WeaponSync ws = null) {
        if (ws == null) {
            ws = gameObject.transform.GetComponentInChildren<WeaponSync>();
        }
        for (int i = 0; i < bulletsPerSpree; i++) {
            ws.Fire();
            yield return new WaitForSeconds(0.1f);
        }
        animation.clip = GetClip("Reload").animationClip;
        animation.Play();
        yield return new WaitForSeconds((GetClip("Reload").animationClip.length / GetClip("Reload").speed));
        yield return new WaitForSeconds(2f);
        isAttacking = false;
    }

    /// <summary>
    /// Watches a pending melee strike and clears isAttacking if the AI leaves the Attack state or
    /// the target leaves stopping distance before the hit lands.
    /// </summary>
    private IEnumerator Escape() {
        float secs = secondsToDoAttack;
        // The span is checked in 30 equal steps, for example every 0.02 s for a 0.6 s attack; a
        // span of zero gives no steps.
        for (float i = 0; i < secs; i += (secs / 30f)) {
            yield return new WaitForSeconds((secs / 30f));
            if (navMeshAgent.isOnNavMesh) {
                if (state == States.Attack && objectToAttack != null && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance) {
                } else {
                    isAttacking = false;
                }
            }
        }
    }

    private IEnumerator ToggleAttack() {
        // The current clip is the attack clip just chosen, so the next strike can start 0.1 s
        // after that clip's length.
        yield return new WaitForSeconds(animation.clip.length + 0.1f);
        isAttacking = false;
    }

    /// <summary>
    /// The owner sends position, rotation and clip name in that order, and the reader must take
    /// them in the same order.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (animation == null) {
            animation = GetComponentInChildren<Animation>(true);
        }
        if (stream.isWriting) {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(animation.clip.name);
        } else {
            // The first update snaps to the received position; later ones only move the target
            // that Update interpolates toward.
            if (realPosition.Equals(new Vector3(Mathf.NegativeInfinity, Mathf.NegativeInfinity, Mathf.NegativeInfinity))) {
                transform.position = (Vector3)stream.ReceiveNext();
                realPosition = transform.position;
            } else {
                realPosition = (Vector3)stream.ReceiveNext();
            }
            transform.rotation = (Quaternion)stream.ReceiveNext();
            string newClipName = stream.ReceiveNext().ToString();
            if (!string.IsNullOrEmpty(newClipName)) {
                // Clips are found by name on this Animation component, so every client's model
                // needs clips with the same names.
                animation.clip = animation.GetClip(newClipName);
                animation.Play();
            }
        }
    }

    /// <summary>
    /// Attack draws a new random attack clip on every call and records its timing. Walk is drawn
    /// once, and its walkSpeed replaces the agent speed read at Awake. Any other id is matched
    /// against clips by name.
    /// </summary>
    private Clip GetClip(string id) {
        if (id == "Attack") {
            AttackClip clip = attackClips[Random.Range(0, attackClips.Length)];
            secondsToDoAttack = clip.secondsToDoAttack;
            return clip;
        } else if (id == "Walk") {
            if (walkClip == null) {
                walkClip = walkClips[Random.Range(0, walkClips.Length)];
                defaultSpeed = walkClip.walkSpeed;
            }
            return walkClip;
        } else {
            foreach (Clip clip in clips) {
                if (clip.name == id) {
                    return clip;
                }
            }
        }
        // An id with no matching clip ends in an IndexOutOfRangeException.
        throw new System.IndexOutOfRangeException();
    }

    [PunRPC]
    private void PlaySound(string sound) {
        switch (sound) {
            case ("Attack"):
                Audio.instance.PlaySound(attackSound, soundVolume, transform.position);
                break;
            case ("React"):
                Audio.instance.PlaySound(hitReactSound, soundVolume, transform.position);
                break;
            case ("Aggro"):
                Audio.instance.PlaySound(aggroSound, soundVolume, transform.position);
                break;
            default:
                break;
        }
    }

    [PunRPC]
    public void ApplyDamage(int dmg) {
        if (health > 0) {
            // Only the owner plays the hit reaction, and only when the hit leaves health above
            // zero.
            if (photonView.isMine && health - dmg > 0) {
                StartCoroutine(React());
            }
            health -= dmg;
            if (health <= 0) {
                // The kill is counted on every client where this health reaches zero.
                Authentication.instance.MyAccount.KillZombieSp += 1;
                if (WaveZombieSpectatorManager.instance != null) {
                    WaveZombieSpectatorManager.instance.ZombieDied(transform.root.gameObject);
                }

                // The texture index is read before the object is destroyed so that the ragdoll can
                // reuse it.
                int activeTexture = 0;
                if (gameObject.GetComponent<randomTexture>() != null) {
                    activeTexture = gameObject.GetComponent<randomTexture>().activeTexture;
                }

                // Only the owner removes the AI from the alive list and swaps it for a network
                // ragdoll, spawned from the prefab that has ragdoll's name.
                if (photonView.isMine) {
                    MultiplayerWaveManager.instance.aiAlive.Remove(gameObject);
                    PhotonNetwork.Destroy(gameObject);
                    GameObject go = PhotonNetwork.Instantiate(ragdoll.name, transform.position, transform.rotation, 0);
                    if (go.GetComponent<randomTexture>() != null) {
                        // Sent as a buffered RPC, so clients that join later also see the ragdoll
                        // with the matching texture.
                        go.GetPhotonView().RPC("applyNewTexture", PhotonTargets.AllBuffered, activeTexture);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setting the state to nul pauses Update's state switch while the React clip plays; Idle then
    /// resumes and picks the target again.
    /// </summary>
    private IEnumerator React() {
        if (!reactedOnce) {
            reactedOnce = true;
            state = States.nul;
            animation.Stop();
            navMeshAgent.Stop();
            animation.clip = GetClip("React").animationClip;
            animation.Play();
            if (objectToAttack != null) {
                transform.LookAt(objectToAttack.transform);
            }
            photonView.RPC("PlaySound", PhotonTargets.All, "React");
            // The wait is the clip length divided by its speed, for example 1.2 s at speed 1.5
            // gives 0.8 s.
            yield return new WaitForSeconds(GetClip("React").animationClip.length / GetClip("React").speed);
            state = States.Idle;
        }
    }

    /// <summary>
    /// Picks a point exactly range units from center in a random direction and snaps it to the
    /// NavMesh.
    /// </summary>
    public static void RandomPointOnNavMesh(Vector3 center, float range, out Vector3 result) {
        NavMeshHit hit;

        Vector3 randomPoint = center + (UnityEngine.Random.onUnitSphere.normalized * range);

        // When no NavMesh lies within 1 unit of that point, the result falls back to center
        // itself.
        result = NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas) ? hit.position : center;
    }
}
