using UnityEngine;

/// <summary>
/// The single-player enemy, on its root: its health and rewards. At zero health it dies and is
/// counted in AiSpawner.kills.
/// </summary>
public class AI : MonoBehaviour
{
    public int health = 100;
    public int KillReward = 50;
    public int HeadshotReward = 100;
    public bool isBoss;
    public string reactClip = "React";

    public void ApplyDamage(int damage)
    {
        if (health <= 0)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            AiSpawner.Instance.kills++;
            AiSpawner.Instance.aiAlive.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    public void React()
    {
        GetComponentInChildren<Animation>().Play(reactClip);
    }
}
