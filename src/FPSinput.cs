using UnityEngine;

/// <summary>
/// Times how long the forward key has been held; the player runs once that passes runDelay.
/// </summary>
public class FPSinput : MonoBehaviour
{
    public float timeWDown;
    public float runDelay = 0.5f;
    [HideInInspector]
    public bool running;

    void Update()
    {
        if (CFInput.GetKey(KeyCode.W))
        {
            timeWDown += Time.deltaTime;
        }
        else
        {
            timeWDown = 0;
        }
        running = timeWDown > runDelay;
    }
}
