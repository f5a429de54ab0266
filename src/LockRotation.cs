/*
 * Resets world rotation every LateUpdate, so a turning parent never tilts this object.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    private void LateUpdate()
    {
        transform.rotation = Quaternion.identity;
    }
}
