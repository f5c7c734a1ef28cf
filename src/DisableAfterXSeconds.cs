/*
 * Each time the object is enabled, it starts a timer that deactivates the object after lifeTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class DisableAfterXSeconds : MonoBehaviour
{
    public int lifeTime = 2;

    void OnEnable()
    {
        StartCoroutine(Disable());
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
