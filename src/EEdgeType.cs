/// <summary>
/// Shape kind of a kostka edge, chosen only by editor tooling.
/// </summary>
public enum EEdgeType
{
    DEFAULT
}
