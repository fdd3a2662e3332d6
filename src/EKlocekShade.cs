/// <summary>
/// Material shade of a klocek group, one AssetsHolder material each.
/// </summary>
public enum EKlocekShade
{
    DEFAULT,
    LIGHT,
    DARK,
    VERY_DARK
}
