/*
 * After each frame's updates, copies the main camera's orthographic size onto this camera.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour
{
    private Camera m_camera;
    void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        m_camera.orthographicSize = Camera.main.orthographicSize;
    }
}
