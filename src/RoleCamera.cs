/*
 * Makes the camera follow the player in LateUpdate, keeping its own z depth, and tweens its
 * orthographic size with DOTween when SetOrthSize is called.
 */
using UnityEngine;
using DG.Tweening;

public class RoleCamera : MonoBehaviour
{
    private Camera m_camera;

    private void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    public void SetOrthSize(float size, float duration)
    {
        m_camera.DOOrthoSize(size, duration);
    }

    private void LateUpdate()
    {
        Vector3 player = SingletonMono<MainScene>.Instance.Player.transform.position;
        transform.position = new Vector3(player.x, player.y, transform.position.z);
    }
}
