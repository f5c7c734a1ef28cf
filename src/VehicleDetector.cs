using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's vehicle state: the vehicle in use, the camera mode and what to hide meanwhile.
/// </summary>
public class VehicleDetector : MonoBehaviour
{
    public static VehicleDetector instance;

    public CameraMode mode;
    public GameObject CurrentVehicle;
    public List<GameObject> ObjectsToDisableWhenUsingVehicle = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }
}
