using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using PuzzleEnums;

// Moves all children up to this object's parent at start.
public class KlocekEmptyLastLevel : MonoBehaviour
{
    void Start()
    {
        // Copied to a list first because reparenting changes the child list while it is being
        // iterated.
        foreach (Transform child in transform.Cast<Transform>().ToList())
            child.SetParent(transform.parent);
    }
}
