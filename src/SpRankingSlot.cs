/*
 * Feed copies the account's name and its kills, KillZombieSp and KillHumanSp counts into four UI
 * texts; later changes show only after another Feed call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpRankingSlot : MonoBehaviour
{
    public Account account;
    public Text playerName;
    public Text kills;
    public Text zombieKills;
    public Text humanKills;

    public void Feed()
    {
        playerName.text = account.name;
        kills.text = account.kills.ToString();
        zombieKills.text = account.KillZombieSp.ToString();
        humanKills.text = account.KillHumanSp.ToString();
    }
}
