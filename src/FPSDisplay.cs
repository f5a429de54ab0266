/*
 * Draws the smoothed frame time and its FPS as a top-centred label, averaging even while paused.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Integer math gives a label box 2% of screen height and a font 5% of it: 1080 px gives 21
        // and 54.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = h * 5 / 100;
        style.normal.textColor = new Color(0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }

    float deltaTime = 0.0f;
}
