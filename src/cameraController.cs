/*
 * Moves the main camera to this object's x, clamped to min and max, and keeps the camera's y and
 * z.
 */
using UnityEngine;

public class cameraController : MonoBehaviour {
    public float min, max;

    private void Update() {
        Camera.main.transform.position = new Vector3(Mathf.Clamp(transform.position.x, min, max), Camera.main.transform.position.y, Camera.main.transform.position.z);
    }
}
