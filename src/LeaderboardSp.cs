/*
 * Shows single-player leaderboard rows: OrderBy asks Authentication for one of three boards, and
 * Feed rebuilds the list with one SpRankingSlot per account.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardSp : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last LeaderboardSp to wake is the one reached through instance.
    /// </summary>
    public static LeaderboardSp instance;
    public Transform RankingScrollRectContent;
    public GameObject RankingSlot;

    void Awake()
    {
        instance = this;
    }

    void LateUpdate()
    {
        // Resets the scale every frame, so any other change to it never lasts.
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void Feed(Account[] accounts)
    {
        // Destroy takes effect at the end of the frame, so the old rows are still children while
        // the new ones are added.
        foreach (Transform child in RankingScrollRectContent)
        {
            Destroy(child.gameObject);
        }
        foreach(Account account in accounts)
        {
            var g = Instantiate(RankingSlot, Vector3.zero, Quaternion.identity);
            g.transform.SetParent(RankingScrollRectContent.transform);
            g.transform.SetAsLastSibling();
            g.GetComponent<SpRankingSlot>().account = account;
            g.GetComponent<SpRankingSlot>().Feed();
        }
    }

    /// <summary>
    /// Any string other than the three listed does nothing.
    /// </summary>
    public void OrderBy(string lso)
    {
        switch (lso)
        {
            case "TotalKills":
                Authentication.instance.GetLeaderboard("Sp");
                break;
            case "ZombieKills":
                Authentication.instance.GetLeaderboard("Sp1");
                break;
            case "HumanKills":
                Authentication.instance.GetLeaderboard("Sp2");
                break;
        }
    }
}
