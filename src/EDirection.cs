/// <summary>
/// The wall a side faces: X_BACK the left wall, Z_BACK the right wall, Y_FRONT the up wall, and
/// BEHIND any other facing (the side then ignores input).
/// </summary>
public enum EDirection
{
    BEHIND,
    X_BACK,
    Y_FRONT,
    Z_BACK
}
