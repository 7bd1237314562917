/*
 * On collision with a Player-tagged object, moves the assigned controller to the destination,
 * disabling it so the position holds.
 */
using UnityEngine;

public class collisiontel : MonoBehaviour
{
	public CharacterController player;
	public GameObject destination;

    void Start()
    {
    }

	void OnCollisionEnter(Collision col)
	{
		if( col.gameObject.tag == "Player") 
		{
			player.enabled = false;
			player.transform.position = destination.transform.position;
			player.enabled = true;
		}
	}
}
