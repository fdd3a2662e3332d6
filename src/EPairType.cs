/// <summary>
/// The sign a pair connector, corner or sign pillar carries; NONE is no sign.
/// </summary>
public enum EPairType
{
    NONE,
    CUBE,
    SPHERE,
    PLUS,
    TRIANGLE
}
