/*
 * Lazily found singleton that forwards StartShockwave to every RippleScript under it, collected
 * once in Awake. All rings therefore start together with the same deny flag.
 */
using DG.Tweening;
using UnityEngine;

public class RipplesContainer : MonoBehaviour
{
    private static RipplesContainer instance;
    private RippleScript[] ripples;

    public static RipplesContainer Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<RipplesContainer>();
        }

        return instance;
    }

    // Use this for initialization
    void Awake ()
    {
        ripples = transform.GetComponentsInChildren<RippleScript>();
    }
	

    public void StartShockwave(bool isDeny = false)
    {
        for (int i = 0; i < this.ripples.Length; i++)
        {
            this.ripples[i].StartShockwave(isDeny);
        }
    }
	
}
