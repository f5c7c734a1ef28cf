/// <summary>
/// Two camera modes; Default is the zero value.
/// </summary>
public enum CameraMode
{
    Default,
    VehicleChase
}
