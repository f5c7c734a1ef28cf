/*
 * Sets the given player's SinglePlayerDamage hp to 100, with no cost check.
 */
using UnityEngine;

public class SingleplayerBuyHpObject : MonoBehaviour
{
    public void BuyHp(GameObject player)
    {
        player.GetComponent<SinglePlayerDamage>().hp = 100;
    }
}
