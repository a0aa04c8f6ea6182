using UnityEngine;

public class Catt : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Exact name match, so an instantiated copy named "Cat(Clone)" is ignored.
        if (collision.gameObject.name=="Cat")
        {


            Destroy(collision.gameObject);

            Debug.Log("jjjj");

        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
