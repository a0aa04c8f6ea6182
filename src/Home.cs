/*
 * Swaps the house sprite and raises the enter-home or exit-home event when a collider on the
 * player layer enters or leaves the trigger.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
    /// <summary>
    /// Compared against the entering object's layer index; only that layer counts.
    /// </summary>
    private const int PlayerLayer = 14;

    public Transform Body1;
    public Transform Body2;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.layer == PlayerLayer)
        {
            // Body1 shows while the player is outside and Body2 while inside.
            Body1.gameObject.SetActive(false);
            Body2.gameObject.SetActive(true);
            GameEventManager.Event_Scene_EnterHome.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.layer == PlayerLayer)
        {
            Body1.gameObject.SetActive(true);
            Body2.gameObject.SetActive(false);
            GameEventManager.Event_Scene_ExitHome.Invoke();
        }
    }
}
