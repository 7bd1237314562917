using UnityEngine;
/// <summary>
/// Starts rising once playa enters the trigger, and nothing here ever turns it off again.
/// </summary>
public class LiftScript : MonoBehaviour
{

    public GameObject playa;
    bool active = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == playa) {
            active = true;
        }
       
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!active) {
            return;
        }
        // The last step can pass MaxElevation by up to speed * deltaTime.
        if (transform.position.y < MaxElevation) {
            transform.position += Vector3.up * Time.deltaTime * speed;
        }
    }

    public float MaxElevation = 20;
    public float speed = 1;
}
