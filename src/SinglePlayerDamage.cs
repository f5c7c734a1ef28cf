using UnityEngine;

/// <summary>
/// Health of the single-player player; 100 is full, and at zero the match is over.
/// </summary>
public class SinglePlayerDamage : MonoBehaviour
{
    public int hp = 100;

    void Start()
    {
        if (Save.Instance)
        {
            hp = Save.Instance.playerHealth;
            transform.position = Save.Instance.playerPos;
        }
    }

    public void DoDamage(int damage)
    {
        hp = Mathf.Max(0, hp - damage);
        if (hp == 0)
        {
            SinglePlayerGameManager.Instance.gameOver = true;
        }
    }
}
