/*
 * Holds a UI element still for lifeExpecancyInSeconds. It then moves it up by
 * lifeExpecancyInPixelsOrWhatever at speed units per second and destroys it on arrival.
 * MoveTowards stops exactly on deathPos, so the equality test ends the motion. For example, 30
 * units at 8 per second takes 3.75 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FloatAwayAndDieUI : MonoBehaviour
{
    Vector2 deathPos;

    bool floatMotherFuckerFloat;

    [Tooltip("How long it stays stationary")]
    public float lifeExpecancyInSeconds = 5f;
    [Tooltip("How far it travels before death")]
    public float lifeExpecancyInPixelsOrWhatever = 30f;
    public float speed = 8f;

    void Start()
    {
        StartCoroutine(GoMotherFuckerGo());
    }

    IEnumerator GoMotherFuckerGo()
    {
        yield return new WaitForSeconds(lifeExpecancyInSeconds);
        deathPos = new Vector2(transform.position.x, transform.position.y + lifeExpecancyInPixelsOrWhatever);
        floatMotherFuckerFloat = true;
    }

    void Update()
    {
        if (floatMotherFuckerFloat)
        {
            // Casting to Vector2 ignores z, so only x and y must match.
            if ((Vector2)transform.position == deathPos)
            {
                Destroy(gameObject);
            }
            else
            {
                transform.position = Vector2.MoveTowards(transform.position, deathPos, Time.deltaTime * speed);
            }
        }
    }
}
