/*
 * Makes a character wander across the NavMesh. Start and Update pick a random reachable point
 * within 30 units, walk there playing the Walk clip, and pick a new point on arrival. Clips are
 * found by name in the clips array, and CrossFade applies each clip's own speed. Attack plays the
 * Attack clip and blocks itself from running again until the clip has finished, using a coroutine
 * callback. Awake must find an Animation and a NavMeshAgent on this object or a parent, because
 * Start and Update use both without checking.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;

public class AiZombie : MonoBehaviour
{
    Animation animation;
    NavMeshAgent navMeshAgent;

    /// <summary>
    /// GetClip looks entries up by name, so the Walk and Attack entries must exist or the lookup
    /// throws.
    /// </summary>
    public Clip[] clips;

    GameObject target;

    bool isAttacking;
    /// <summary>
    /// Set whenever a new destination is given, so the next Update only clears it and skips
    /// movement. remainingDistance is first checked the frame after that.
    /// </summary>
    bool delay;

    void Awake()
    {
        // GetComponentInParent checks this object first, then its parents.
        animation = GetComponentInParent<Animation>();
        if (animation == null)
        {
            Debug.LogError("Couldn't find this characters animation component.");
        }

        navMeshAgent = GetComponentInParent<NavMeshAgent>();
        if (navMeshAgent == null)
        {
            Debug.LogError("Couldn't find this characters NavMeshAgent component.");
        }
    }
     
    void Start()
    {
        Vector3 point;
        RandomPoint(transform.position, 30f, out point); //pass in our centre point and radius of area
        Debug.DrawRay(point, Vector3.up, Color.blue, 1.0f); //so you can see with gizmos
        navMeshAgent.SetDestination(point);
        delay = true;
    }

    void Update()
    {
        if (delay == false)
        {
            var targetRotation = Quaternion.LookRotation(navMeshAgent.destination - transform.position);

            transform.rotation = Quaternion.Slerp(transform.rotation,
                                                  targetRotation,
                                                  navMeshAgent.angularSpeed * Time.deltaTime);

            // While still farther from the goal than stoppingDistance the agent keeps walking.
            // Once it arrives, a new random point restarts the wander.
            if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                CrossFade("Walk");
            }
            else
            {
                Vector3 point;
                RandomPoint(transform.position, 30f, out point); //pass in our centre point and radius of area
                Debug.DrawRay(point, Vector3.up, Color.blue, 1.0f); //so you can see with gizmos
                navMeshAgent.SetDestination(point);
                delay = true;
            }
        } else
        {
            delay = false;
        }
    }

    void Attack()
    {
        // Stops a second Attack from restarting the clip and starting a second timer.
        if (!isAttacking)
        {
            isAttacking = true;
            // After the Attack clip's length in seconds, ToggleAttacking flips isAttacking back to
            // false, which allows the next Attack.
            StartCoroutine(WaitForSeconds(GetClip("Attack").animationClip.length, ToggleAttacking));
            CrossFade("Attack");
        }
    }

    void ToggleAttacking()
    {
        isAttacking = !isAttacking;
    }

    IEnumerator WaitForSeconds(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    Clip GetClip(string id)
    {
        foreach (var clip in clips)
        {
            if (clip.name == id)
            {
                return clip;
            }
        }

        // If no clip has that name, this throws instead of returning null.
        throw new IndexOutOfRangeException();
    }

    void CrossFade(string clipName)
    {
        // Sets the speed on the AnimationState named after the clip asset, then fades to it. That
        // state must exist in the Animation component.
        animation[GetClip(clipName).animationClip.name].speed = GetClip(clipName).speed;
        animation.CrossFade(GetClip(clipName).animationClip.name);
    }

    void RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // onUnitSphere times range gives a point exactly range units from the center, which may be
        // above or below the mesh. SamplePosition then looks within the same range for the nearest
        // NavMesh point.
        Vector3 randomPoint = center + UnityEngine.Random.onUnitSphere * range;
        NavMeshHit hit;
        // If sampling fails, the agent stays at the centre and picks again next time.
        result = NavMesh.SamplePosition(randomPoint, out hit, range, NavMesh.AllAreas) ? hit.position : center;
    }
}

/// <summary>
/// A Clip with an extra secondsToDoAttack value. It is Serializable so it can be edited in the
/// Inspector.
/// </summary>
[Serializable]
public class AttackClip : Clip
{
    public float secondsToDoAttack;
}
