using UnityEngine;

/// <summary>
/// Picks the note played when a klocek docks: a random note of the chord, and the closing C2 for
/// the last klocek.
/// </summary>
public class ChordUtil : MonoBehaviour
{
    private static ChordUtil instance;

    public static ChordUtil Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<ChordUtil>();
        }
        return instance;
    }

    public string GetRandomNoteFromChord(bool finished)
    {
        if (finished)
        {
            return AudioConfig.ON_TARGET_C2;
        }
        string[] notes = { AudioConfig.ON_TARGET_C, AudioConfig.ON_TARGET_A, AudioConfig.ON_TARGET_G,
            AudioConfig.ON_TARGET_E, AudioConfig.ON_TARGET_D };
        return notes[Random.Range(0, notes.Length)];
    }
}
