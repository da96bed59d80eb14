/*
 * Each frame sets this GameObject's camera orthographic size to the assigned base camera's,
 * matching their zoom.
 */
using UnityEngine;
public class CameraCopier : MonoBehaviour 
{
    public Camera BaseCamera;
    private Camera Camera;

    private void Start()
    {
        Camera = GetComponent<Camera>(); 
    }

    private void Update () 
    {
        if (BaseCamera != null)
        {
            Camera.orthographicSize = BaseCamera.orthographicSize;
        }
    }
}
