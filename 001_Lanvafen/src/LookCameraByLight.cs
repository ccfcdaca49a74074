/*
 * Turns this object every frame to face the main camera.
 */
using UnityEngine;

public class LookCameraByLight : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(Camera.main.transform);
    }
}
