/*
 * Smooths frame time with a 10% moving average that is frozen while paused, and reports its
 * reciprocal as FPS.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    void LateUpdate()
    {
        if (Time.timeScale > 0)
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    public float GetCurrentFPS()
    {
        float fps = 1.0f / deltaTime;

        return fps;
    }

    float deltaTime = 0.0f;
}
