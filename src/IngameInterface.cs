using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online HUD: the player's upgrade points and the headshot flag.
/// </summary>
public class IngameInterface : MonoBehaviour
{
    public static IngameInterface instance;

    public int _upgradePoints;
    public Text upgradePointsText;
    public bool headshot;

    public int upgradePoints
    {
        get { return _upgradePoints; }
        set
        {
            _upgradePoints = value;
            upgradePointsText.text = "Upgrade points: " + _upgradePoints.ToString();
        }
    }

    void Awake()
    {
        instance = this;
    }
}
