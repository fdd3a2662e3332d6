// Stand-in for Dark Tonic's Master Audio: no sound device; playing a sound prints a line, bus and playlist mutes are real.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed;
    }

    public class MasterAudio : MonoBehaviour
    {
        // every sound group of the game is routed to this bus
        const string SoundBus = "sfx";
        static readonly HashSet<string> mutedBuses = new HashSet<string>();

        public static readonly List<string> PlayedSounds = new List<string>();
        public static bool PlaylistsMuted { get; private set; }

        static MasterAudio() { EngineHost.OnReset += () => { mutedBuses.Clear(); PlaylistsMuted = false; PlayedSounds.Clear(); }; }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0,
            string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            // Only the one "sfx" bus is checked, and variationName, isChaining and
            // isSingleSubscribedPlay are ignored, while Master Audio plays the named variation
            // when variationName is given.
            if (mutedBuses.Contains(SoundBus)) return new PlaySoundResult { SoundPlayed = false };
            PlayedSounds.Add(sType);
            string line = "[sound] " + sType + " vol=" + F(volumePercentage) + " pitch=" + F(pitch ?? 1f);
            if (delaySoundTime > 0) line += " delay=" + F(delaySoundTime);
            Console.WriteLine(line);
            return new PlaySoundResult { SoundPlayed = true };
        }

        public static void MuteBus(string busName) { mutedBuses.Add(busName); }

        public static void UnmuteBus(string busName) { mutedBuses.Remove(busName); }

        public static void MutePlaylist() { PlaylistsMuted = true; Console.WriteLine("[music] muted"); }

        public static void UnmutePlaylist() { PlaylistsMuted = false; Console.WriteLine("[music] unmuted"); }

        static string F(float f) { return f.ToString("F2", CultureInfo.InvariantCulture); }
    }
}
