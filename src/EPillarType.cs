/// <summary>
/// Which way a pillar klocek points; NONE (the default) is a klocek that is not a pillar.
/// </summary>
public enum EPillarType
{
    NONE,
    FRONT,
    LEFT,
    RIGHT
}
