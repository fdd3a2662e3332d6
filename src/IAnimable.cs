using UnityEngine;

/// <summary>
/// An object LevelAnimator grows in at the level start and shrinks out at the level finish.
/// </summary>
public interface IAnimable
{
    Transform GetTransform();
    Vector3 GetOriginalScale();
    Vector3 GetOriginalPosition();
}
