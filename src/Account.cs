using System;

/// <summary>
/// One player account as the leaderboard shows it.
/// </summary>
[Serializable]
public class Account
{
    public string name;
    public int kills;
    public int KillZombieSp;
    public int KillHumanSp;
    public int exp;
}
