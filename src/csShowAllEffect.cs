/*
 * Cycles through effect prefabs from the keyboard: Z steps back and X steps forward, wrapping at
 * both ends, and C spawns the current one again. Each effect spawns at height 0.01 when its name
 * appears in Effect2Names, and at height 5 otherwise. The GUIText shows the 1-based index and name
 * every frame. EffectNames must be at least as long as Effect.
 */
using UnityEngine;

public class csShowAllEffect : MonoBehaviour {

    public string[] EffectNames;
    public string[] Effect2Names;
    public Transform[] Effect;
    public GUIText Text1;
    /// <summary>
    /// Current effect index; it starts at 0, so Start spawns Effect[0] at height 5 whatever
    /// Effect2Names holds.
    /// </summary>
    int i;

    int nameIndex;

	// Use this for initialization
	void Start () {
        Instantiate(Effect[i], new Vector3(0, 5, 0), Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {

        Text1.text= (i+1) + ":" + EffectNames[i];
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Wraps from the first index to the last; with 5 effects, Z at index 0 moves to 4.
            if (i <= 0)
            {
                i = Effect.Length - 1;
            }
            else
            {
                i--;
            }
            
            for(nameIndex = 0; nameIndex < Effect2Names.Length; nameIndex++) 
            {
                if(EffectNames[i] == Effect2Names[nameIndex])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
            }
            // After a full loop with no match, nameIndex equals Effect2Names.Length and the
            // height-5 spawn runs; after a break it is smaller. The post-increment happens after
            // the comparison, so it does not change the result.
            if(nameIndex++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5, 0), Quaternion.identity);
            } 

        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            // Wraps from the last index back to 0; with 5 effects, X at index 4 moves to 0.
            if (i < Effect.Length - 1)
            {
                i++;
            }
            else
            {
                i = 0;
            }
            for (nameIndex = 0; nameIndex < Effect2Names.Length; nameIndex++)
            {
                if (EffectNames[i] == Effect2Names[nameIndex])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
            }
            if (nameIndex++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5, 0), Quaternion.identity);
            } 
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            for (nameIndex = 0; nameIndex < Effect2Names.Length; nameIndex++)
            {
                if (EffectNames[i] == Effect2Names[nameIndex])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
            }
            if (nameIndex++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5, 0), Quaternion.identity);
            } 

            
        }
	}
}
