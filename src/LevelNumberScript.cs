using UnityEngine;

/// <summary>
/// The level number on the UI; UIScript holds it.
/// </summary>
public class LevelNumberScript : MonoBehaviour
{
}
