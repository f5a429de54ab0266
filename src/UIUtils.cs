/*
 * Static helpers for screen layout and input: letterbox cameras to a target ratio and test whether
 * a screen point hits any UI element.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public static class UIUtils {
	/// <summary>
	/// Changes viewports only when the screen is narrower than width/height; e.g. target 16:9
	/// (1.778) on 4:3 (1.333) gives height 0.75 at y 0.125. Wider screens keep their viewport. The
	/// array needs at least one camera.
	/// </summary>
	public static void ForceRatio(Camera[] cameras, float width, float height) {
		float ideal = width / height;
		float aspect = (float)Screen.width / (float)Screen.height;

		if (aspect < ideal) {
			float scaleHeight = aspect / ideal;

			if (scaleHeight < 1.0f)
				cameras[0].rect = new Rect(0, (1.0f - scaleHeight) / 2.0f, 1.0f, scaleHeight);
			else
			{
				float scaleWidth = 1.0f / scaleHeight;
				cameras[0].rect = new Rect((1.0f - scaleWidth) / 2.0f, 0f, scaleWidth, 1.0f);
			}
			
			foreach (Camera camera in cameras) {
				camera.rect = cameras[0].rect;
			}
		}
	}

	public static bool IsPointerOverUIObject(Vector3 mousePosition) {
		// Needs an active EventSystem; the z of the position is ignored.
		var pointerEventData = new PointerEventData(EventSystem.current) { position = new Vector2(mousePosition.x, mousePosition.y) };
		var raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, raycastResults);
		return raycastResults.Count > 0;
	}
}
