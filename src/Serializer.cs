/*
 * Writes an int array as a binary file under the data path's Resources/CollidersData folder and
 * reads it back: a 32-bit count followed by that many 32-bit values. A null array is stored as
 * count -1, which Load turns back into null.
 */
using System.IO;
using UnityEngine;

public class Serializer
{
    // example: Serializer.Save((data), "LeafData.txt");
    public static void Save(int[] data, string fileName)
    {
        BinaryWriter writer = new BinaryWriter(File.Create(Application.dataPath + "/Resources/CollidersData/" + fileName));
        if (data == null)
        {
            writer.Write(-1);
        }
        else
        {
            writer.Write(data.Length);
            foreach (int value in data)
            {
                writer.Write(value);
            }
        }
        writer.Close();
    }

    // example: int[] data = Serializer.Load("LeafData.txt");
    public static int[] Load(string fileName)
    {
        // A missing file returns null, the same as a stored null array; an empty array round-trips
        // as length 0.
        if (File.Exists(Application.dataPath + "/Resources/CollidersData/" + fileName))
        {
            BinaryReader reader = new BinaryReader(File.Open(Application.dataPath + "/Resources/CollidersData/" + fileName, FileMode.Open));
            int length = reader.ReadInt32();
            int[] data = null;
            if (length >= 0)
            {
                data = new int[length];
                for (int i = 0; i < length; i++)
                {
                    data[i] = reader.ReadInt32();
                }
            }
            reader.Close();
            return data;
        }
        return null;
    }
}
