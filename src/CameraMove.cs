using UnityEngine;

public class CameraMove : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //get rigidbody
        Rigidbody rb = GetComponent<Rigidbody>();
        //up, down, left and right
        if (Input.GetKey(KeyCode.A))
        {
            // Each held key adds a unit force every rendered frame; W and S push along world up
            // and down, not forward.
            rb.AddForce(Vector3.left);
        }
        if (Input.GetKey(KeyCode.D))
        {
            rb.AddForce(Vector3.right);
        }
        if (Input.GetKey(KeyCode.W))
        {
            rb.AddForce(Vector3.up);
        }
        if (Input.GetKey(KeyCode.S))
        {
            rb.AddForce(Vector3.down);
        }
    }
}
