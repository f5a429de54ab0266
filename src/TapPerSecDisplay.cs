/*
 * Debug overlay that counts touch taps in a sliding one-second window and draws the count near the
 * top of the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapPerSecDisplay: MonoBehaviour {

    public float tapsPerSecond;

    private List<float> taps = new List<float>();

    private void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 100, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        // The font is 5% of screen height, for example 96 px on a screen 1920 pixels high.
        style.fontSize = h * 5 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        string text = string.Format("TPS {0:0.0}", this.tapsPerSecond);
        GUI.Label(rect, text, style);
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                    taps.Add(Time.timeSinceLevelLoad);
            }
        }

        for (int i = 0; i < taps.Count; i++)
        {
            // With taps at 2.0 and 2.5 and the clock at 3.2, the entry at 2.0 is dropped and the
            // count becomes 1.
            if (taps[i] <= Time.timeSinceLevelLoad - 1)
                taps.Remove(taps[i]);
        }
        tapsPerSecond = taps.Count;
    }
}
