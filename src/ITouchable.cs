using UnityEngine;

/// <summary>
/// Anything TouchManager presses and releases: klocek clicks, side clicks and the revert button.
/// </summary>
public interface ITouchable
{
    void OnClickDown();
    void OnClickUp();
    Transform GetTransform();
}
