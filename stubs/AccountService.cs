// Stand-in for the online account and leaderboard service (sign-in and leaderboards are not rebuilt
// here): it holds in memory the accounts that the host registers and answers leaderboard requests
// from them, ordered by the statistic asked for.
using System;
using System.Collections.Generic;
using System.Linq;

public class AccountRecord
{
    public string name;
    public Dictionary<string, int> statistics = new Dictionary<string, int>();
}

public static class AccountService
{
    static readonly List<AccountRecord> accounts = new List<AccountRecord>();

    /// <summary>
    /// The account the host signed in, or null.
    /// </summary>
    public static AccountRecord signedIn;

    public static AccountRecord Register(string name, Dictionary<string, int> statistics)
    {
        var record = new AccountRecord { name = name, statistics = statistics };
        accounts.Add(record);
        return record;
    }

    /// <summary>
    /// Answers at once with every account, highest value of the statistic first.
    /// </summary>
    public static void GetLeaderboard(string statistic, Action<AccountRecord[]> onResult)
    {
        onResult(accounts.OrderByDescending(a => a.statistics.TryGetValue(statistic, out var v) ? v : 0).ToArray());
    }

    internal static void Reset()
    {
        accounts.Clear();
        signedIn = null;
    }
}
