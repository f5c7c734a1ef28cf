/*
 * A component with a public BuyWeapon method that takes an integer id. Calling it has no effect.
 */
using UnityEngine;

public class SingleplayerBuyWeapon : MonoBehaviour
{
    public void BuyWeapon(int id)
    {
    }
}
