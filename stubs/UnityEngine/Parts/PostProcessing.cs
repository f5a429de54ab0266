// Stand-in for UnityEngine.PostProcessing (no Unity here, nothing is rendered): the behaviour and
// its profile's bloom settings as data.
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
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
            public float threshold;

            /// <summary>
            /// Only intensity and threshold are kept here; the real bloom settings carry more
            /// fields, such as soft knee and radius.
            /// </summary>
            public static BloomSettings defaultSettings => new BloomSettings { intensity = 0.5f, threshold = 1f };
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;

            public static Settings defaultSettings => new Settings { bloom = BloomSettings.defaultSettings };
        }

        public bool enabled;

        [SerializeField]
        private Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get => m_Settings;
            set => m_Settings = value;
        }
    }
}
