using UnityEngine;

public class skyboxx : MonoBehaviour {



	public Material Skybox1;
	public Material Skybox2;


	void OnTriggerEnter (Collider other)
	{
		// Switches to Skybox2 when the Player enters. Nothing here switches back.
		if(other.tag == "Player" && RenderSettings.skybox != Skybox2) {
			RenderSettings.skybox = Skybox2;
		}
	}
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
       
	}
}
