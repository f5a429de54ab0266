/*
 * On Awake, registers this object as both the shared and the normal game manager instance.
 */
using UnityEngine;

public class NormalGameManager : GameManager {

    public GameObject ChallengeButton;

    private Coroutine timerBeforeScoringCoroutine;

    void Awake() {
        GameManager.instance = this;
        GameManager.normalGameManager = this;
    }
}
