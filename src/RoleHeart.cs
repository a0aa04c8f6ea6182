/*
 * Shows the sprite only while a collider on layer 15 overlaps this object's trigger, and starts
 * hidden.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoleHeart : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }
    
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == 15)
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
    
    /// <summary>
    /// Any layer-15 collider leaving hides the sprite, even if another layer-15 collider is still
    /// inside.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.layer == 15)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    
    
}
