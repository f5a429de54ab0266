/*
 * On a Ball-tagged trigger entry, moves the ball by the parent Walls' offset along direction, then
 * ignores further entries on this wall for 0.3 seconds.
 */
using UnityEngine;
using System.Collections;


public class WallSideTeleport : MonoBehaviour
{
    public Vector3 direction;
    private bool isTriggerEnable = true;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isTriggerEnable && other.CompareTag("Ball"))
        {
            isTriggerEnable = false;
            Ball b = other.GetComponent<Ball>();
            Walls w = GetComponentInParent<Walls>();

            // direction is normalized, so only its direction counts: (5,0,0) with an offset of 22
            // moves the ball 22 units right.
            b.TeleportTo(b.transform.position + direction.normalized * w.WallOffset());
            StartCoroutine(WaitAndSetEnable());
        }
    }

    IEnumerator WaitAndSetEnable()
    {
        yield return new WaitForSeconds(0.3f);
        isTriggerEnable = true;
    }
}
