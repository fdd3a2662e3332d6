using UnityEngine;

using Steamworks;

/// <summary>
/// Store hooks; each call does nothing unless SteamManager has initialized.
/// </summary>
public class SteamWorksScript : MonoBehaviour
{

    public static string ACHIEVEMENT_1 = "THANKS_FOR_PLAYING";
    public static string ACHIEVEMENT_2 = "BONUS";

    // Start is called before the first frame update
    void Start()     
    {
        if (SteamManager.Initialized) {
            string name = SteamFriends.GetPersonaName();
        }
    }

    public static void UnlockAchievement(string name)
    {
        if (SteamManager.Initialized)
        {
            // StoreStats is needed for SetAchievement to persist; RunCallbacks then pumps the
            // pending Steam callbacks.
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();

            SteamAPI.RunCallbacks();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
