/// <summary>
/// A plain enum of three values, with Idle as the default (zero) value.
/// </summary>
public enum States
{
    Idle,
    Attack,
    nul
}
