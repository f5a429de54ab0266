using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// The sound effects switch, kept in PlayerPrefs (on by default).
    /// </summary>
    public static class Sound
    {
        public enum State { On, Off }

        public static State state
        {
            get { return (State)PlayerPrefs.GetInt("Sound", (int)State.On); }
        }

        public static void ChangeState()
        {
            PlayerPrefs.SetInt("Sound", (int)(state == State.On ? State.Off : State.On));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Plays the source at the volume and pitch, only while sound is on.
        /// </summary>
        public static void Play(AudioSource source, float volume, float pitch)
        {
            if (state == State.On)
            {
                source.volume = volume;
                source.pitch = pitch;
                source.Play();
            }
        }
    }
}
