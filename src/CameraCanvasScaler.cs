using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// CanvasScaler that measures the screen as the camera's viewport instead of the whole display.
/// </summary>
public class CameraCanvasScaler : CanvasScaler
{
    public const float kLogBase = 2;

    Canvas m_CameraCanvas;

    protected override void HandleScaleWithScreenSize()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            // A camera with a viewport rect of width 0.5 on a 1080 px wide screen scales the
            // canvas as if the screen were 540 px wide.
            if (m_CameraCanvas.renderMode == RenderMode.ScreenSpaceCamera && m_CameraCanvas.worldCamera != null)
            {
                screenSize.x *= m_CameraCanvas.worldCamera.rect.width;
                screenSize.y *= m_CameraCanvas.worldCamera.rect.height;
            }

        // If we fit horizontally we end up scaling after the width, and vice versa.
        float scaleFactor = 0;
        if (m_ScreenMatchMode == ScreenMatchMode.MatchWidthOrHeight)
        {
            // We take the log of the relative width and height before taking the average.
            // Then we transform it back in the original space.
            // the reason to transform in and out of logarithmic space is to have better behavior.
            // If one axis has twice resolution and the other has half, it should even out if widthOrHeight value is at 0.5.
            // In normal space the average would be (0.5 + 2) / 2 = 1.25
            // In logarithmic space the average is (-1 + 1) / 2 = 0
            float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
            float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
            float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
            scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
        }
        else if (m_ScreenMatchMode == ScreenMatchMode.Expand)
        {
            // Expand uses the smaller ratio so the whole reference layout fits. A 960 px width
            // against a 1920 reference gives 0.5.
            scaleFactor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
        }
        else if (m_ScreenMatchMode == ScreenMatchMode.Shrink)
        {
            // Shrink uses the larger ratio, so the layout fills the screen and may be cropped on
            // the other axis.
            scaleFactor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
        }

        SetScaleFactor(scaleFactor);
        SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
    }

    protected override void OnEnable()
    {
        // The canvas is looked up before base.OnEnable, so it is set before the base enable path
        // scales the canvas.
        m_CameraCanvas = GetComponent<Canvas>();
        base.OnEnable();
    }
}
