using UnityEngine;

public class Respawner : MonoBehaviour
{
    /// <summary>
    /// Moves this object, not the player, to the world origin when the object named "playa" hits
    /// it.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "playa")
        {
            transform.position = new Vector3(0, 0, 0);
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
