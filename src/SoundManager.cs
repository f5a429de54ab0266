/*
 * Scene-wide holder of the game's audio sources, reached through the static Instance; playback is
 * forwarded to Telretor.Sound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

    public AudioSource btnAudio;
    public AudioSource applause;
    public AudioSource ballRespawn;
    public AudioSource ballVsRing;
    public AudioSource ballVsShield;
    public AudioSource startBall;
    public AudioSource ballTouch;
    public AudioSource fail;
    public AudioSource gameOver;


    void Awake()
    {
        // A second copy destroys its whole GameObject, so the first one to wake stays as Instance.
        if (Instance != null)
            Destroy(this.gameObject);
        else
            Instance = this;
    }

    public void PlayAudio(AudioSource audio)
    {
        Telretor.Sound.Play(audio, 1, 1);
    }

}
