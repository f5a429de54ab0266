/*
 * Keeps the object under the pointer, projected at a depth equal to the camera's negated z
 * position.
 */
using UnityEngine;

public class MouseFollow : MonoBehaviour {

    private Camera mainCamera;


    void Awake() {
        mainCamera = Camera.main;
    }


    void Update() {
        transform.position = mainCamera.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, -mainCamera.transform.position.z));
    }
}
