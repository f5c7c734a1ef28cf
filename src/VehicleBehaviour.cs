using UnityEngine;

public class VehicleBehaviour : MonoBehaviour
{
    public string teamName;
    /// <summary>
    /// The player in the vehicle, or null when it is empty.
    /// </summary>
    public GameObject PlayerInside;

    public bool IsBeingDriven
    {
        get { return PlayerInside != null; }
    }
}
