// Stand-in for Unity's Post-Processing Stack v1 profile: only the bloom switch and settings (intensity) the game reads and writes; nothing is drawn.
using System;

namespace UnityEngine.PostProcessing
{
    public sealed class PostProcessingProfile : Object
    {
        public BloomModel bloom = new BloomModel();
    }

    [Serializable]
    public class BloomModel
    {
        [Serializable]
        public struct BloomSettings
        {
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;

            public static Settings defaultSettings { get { return new Settings { bloom = new BloomSettings { intensity = 0.5f } }; } }
        }

        Settings m_Settings = Settings.defaultSettings;

        // Off until the profile turns it on, as a new profile's effects are.
        public bool enabled { get; set; }

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
