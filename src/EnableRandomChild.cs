/*
 * Activates one child chosen at random when the object awakes. There must be at least one child.
 */
using UnityEngine;

public class EnableRandomChild : MonoBehaviour
{
    void Awake()
    {
        transform.GetChild(Random.Range(0, transform.childCount)).gameObject.SetActive(true);
    }
}
