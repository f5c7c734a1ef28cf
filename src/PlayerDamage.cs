using UnityEngine;

/// <summary>
/// Health of an online player; 100 is full.
/// </summary>
public class PlayerDamage : MonoBehaviour {
    public int currentHp = 100;

    public void ICEDoDamage(float damage) {
        currentHp = Mathf.Max(0, currentHp - (int)damage);
    }

    /// <summary>
    /// Sent up the hierarchy by a bullet that hits the player.
    /// </summary>
    void ApplyDamage(int damage) {
        ICEDoDamage(damage);
    }
}
