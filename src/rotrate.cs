using UnityEngine;

public class rotrate : MonoBehaviour {
  
	// Use this for initialization
	void Start () {
	
	}




	private float speed = 25;

	// Update is called once per frame
	void Update () {

	// Spins about local negative x at 25 degrees per second, frame-rate independent.
	transform.Rotate(Vector3.left * speed * Time.deltaTime);

	}
}
