using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup: shows a message for a number of seconds of real time, so it also times out while the
/// game is paused. Kept across level loads, so a popup shown before a load stays up.
/// </summary>
public class Feedback : MonoBehaviour
{
    static Feedback instance;

    public Text message;

    float hideTime;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        message.gameObject.SetActive(false);
    }

    void Update()
    {
        if (message.gameObject.activeSelf && Time.realtimeSinceStartup >= hideTime)
        {
            message.gameObject.SetActive(false);
        }
    }

    public static void ShowPopup(string text, float seconds)
    {
        instance.message.text = text;
        instance.message.gameObject.SetActive(true);
        instance.hideTime = Time.realtimeSinceStartup + seconds;
    }
}
