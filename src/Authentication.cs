using System.Linq;
using UnityEngine;

/// <summary>
/// The signed-in account and the leaderboards, from the account service; kept across level loads.
/// </summary>
public class Authentication : MonoBehaviour
{
    public static Authentication instance;

    public Account MyAccount;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (AccountService.signedIn != null)
        {
            MyAccount = ToAccount(AccountService.signedIn);
        }
    }

    /// <summary>
    /// Asks for the accounts ordered by the statistic that the key names ("Sp" total kills, "Sp1"
    /// zombie kills, "Sp2" human kills) and hands them to the leaderboard.
    /// </summary>
    public void GetLeaderboard(string key)
    {
        AccountService.GetLeaderboard(key, records => LeaderboardSp.instance.Feed(records.Select(ToAccount).ToArray()));
    }

    static Account ToAccount(AccountRecord record)
    {
        return new Account
        {
            name = record.name,
            kills = Statistic(record, "Sp"),
            KillZombieSp = Statistic(record, "Sp1"),
            KillHumanSp = Statistic(record, "Sp2")
        };
    }

    static int Statistic(AccountRecord record, string key)
    {
        int value;
        record.statistics.TryGetValue(key, out value);
        return value;
    }
}
