using UnityEngine;


public class Create : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Integer Range excludes the max, so x is -4..3 and z is -9..8.
        int x = Random.Range(-4, 4);
        int z = Random.Range(-9, 9);

        transform.position = new Vector3(x, 0, z);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
