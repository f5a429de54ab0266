using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// The music switch, kept in PlayerPrefs (on by default).
    /// </summary>
    public static class Music
    {
        public enum State { On, Off }

        public static State state
        {
            get { return (State)PlayerPrefs.GetInt("Music", (int)State.On); }
        }

        public static void ChangeState()
        {
            PlayerPrefs.SetInt("Music", (int)(state == State.On ? State.Off : State.On));
            PlayerPrefs.Save();
        }
    }
}
