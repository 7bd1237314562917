using UnityEngine;

public class camerapos : MonoBehaviour {


	public GameObject camtotoggle;


	void OnTriggerEnter(Collider other) { 
	
		if( other.tag == "Player") {

			// Moves camtotoggle to this trigger's x and y. z is always set to 5.
			camtotoggle.transform.position = new Vector3 (this.transform.position.x , this.transform.position.y , 5);
			
		}
	
	}



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
