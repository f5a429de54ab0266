/*
 * Helpers that convert between angles and 2D directions, and screen input to world points at a
 * given z.
 */
using UnityEngine;

public static class Maths
{
    public static Vector2 FloatToVector2(float angle)
    {
        // Angle 0 gives up (0,1), and 90 gives (-1,0), turning counter-clockwise.
        return (Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up).normalized;
    }

    public static Vector3 MouseToWorld(int zPlane)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        worldPos.z = zPlane;
        return worldPos;
    }

    public static Vector3 TouchToWorld(int zPlane)
    {
        if (Input.touchCount > 0)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            worldPos.z = zPlane;
            return worldPos;
        }
        else
        {
            // With no touch this returns the origin, which looks the same as a real touch at world
            // zero.
            return Vector3.zero;
        }
    }

    public static float Vector2ToAngle(Vector2 v)
    {
        // Inverse of FloatToVector2: (-1,0) gives 180 - 90 + 360 = 450, and 450 % 360 = 90.
        return (Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90 + 360) % 360;
    }
}
