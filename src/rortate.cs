using UnityEngine;

public class rortate : MonoBehaviour {
  
	// Use this for initialization
	void Start () {
	
	}




	private float speed = 25;

	// Update is called once per frame
	void Update () {

	// Spins about local z at 25 degrees per second, independent of frame rate.
	transform.Rotate(Vector3.forward * speed * Time.deltaTime);

	}
}
