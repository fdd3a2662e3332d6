/// <summary>
/// Direction of a quarter turn: the X values turn about Vector3.right, Y about Vector3.up and Z
/// about Vector3.forward; each _DOWN/_UP (LEFT/RIGHT) pair are opposite turns.
/// </summary>
public enum ERotationAxis
{
    X_DOWN,
    X_UP,
    Y_LEFT,
    Y_RIGHT,
    Z_DOWN,
    Z_UP
}
