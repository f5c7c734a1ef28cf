/*
 * Runs a scrolling news ticker inside a GridLayoutGroup. Start spawns the first two entries, so
 * news needs at least two strings. Live then loops: it waits lifeTime, slides the layout up,
 * destroys the top entry, appends the next string, and starts itself again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BBCNewsReel : MonoBehaviour
{
    public string[] news;
    public GameObject prefab;
    public float lifeTime = 5;

    int index = 0;
    GridLayoutGroup glg;
    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        glg = GetComponent<GridLayoutGroup>();
    }

    void Start()
    {
        GameObject go = Instantiate(prefab, transform);
        go.GetComponent<Text>().text = news[index];
        index++;

        go = Instantiate(prefab, transform);
        go.GetComponent<Text>().text = news[index];
        index++;

        StartCoroutine(Live());
    }

    IEnumerator Live()
    {
        yield return new WaitForSeconds(lifeTime);

        // Moves padding.top by 1 per physics step, so the slide to -50 takes 50 fixed updates.
        // Each change is marked for a layout rebuild so it shows.
        while(glg.padding.top != -50)
        {
            yield return new WaitForFixedUpdate();
            glg.padding.top = (int)Mathf.MoveTowards(glg.padding.top, -50, 1);

            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        Destroy(transform.GetChild(0).gameObject);
        glg.padding.top = 0;
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);

        // Wraps before reading the array. With three strings, index 3 becomes 0 and news[0]
        // follows news[2].
        if(index == news.Length)
        {
            index = 0;
        }

        GameObject go = Instantiate(prefab, transform);
        go.GetComponent<Text>().text = news[index];
        index++;

        StartCoroutine(Live());
    }
}
