/// <summary>
/// Marks the klocek parts (corners and edges) that share the klocki material.
/// </summary>
public interface IKlocekMaterial
{
}
