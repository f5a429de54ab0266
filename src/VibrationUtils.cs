/*
 * Throttles device vibration to at most one every timeBetweenVibrations seconds of unscaled time.
 */
using UnityEngine;

public static class VibrationUtils
{

    private static float timeBetweenVibrations = 1.0f;

    private static float lastVibration;

    public static void Vibrate()
    {
        // lastVibration starts at 0, so the first vibration needs unscaledTime above 1; a changed
        // timeScale does not affect the interval.
        if (Time.unscaledTime - lastVibration > timeBetweenVibrations)
        {
            lastVibration = Time.unscaledTime;
            Handheld.Vibrate();
        }
    }
}
