/// <summary>
/// Lights preset of a level; the name forms the preset file Resources/LightsData/data_set_NAME.
/// </summary>
public enum EColorSet
{
    DEFAULT
}
