using UnityEngine;

public class HelicopterBehaviour : MonoBehaviour
{
    public string teamName;
    /// <summary>
    /// The player in the helicopter, or null when it is empty.
    /// </summary>
    public GameObject PlayerInside;

    public bool IsBeingDriven
    {
        get { return PlayerInside != null; }
    }
}
