using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using PuzzleEnums;

[System.Serializable]
public class InnerCubeScript : MonoBehaviour
{

    public bool turnInvisible;
    public int colorIndex;

    // Remove the block if it's set to be invisible.
    void Start()
    {
        // Destroyed in Start, so other scripts may still find this block during Awake of the same
        // frame.
        if (turnInvisible)
        {
            Destroy(gameObject);
        }
    }

    // Return block's color index.
    public int GetColor()
    {
        return colorIndex;
    }
}
