/*
 * While any collider is inside the trigger, a prompt is shown, and pressing E sets the shared
 * door-key flag and destroys this object.
 */
using UnityEngine;

public class DoorKey : MonoBehaviour
{
	public bool inTrigger;

	void OnTriggerEnter(Collider other)
	{
		inTrigger = true;
	}

	void OnTriggerExit(Collider other)
	{
		inTrigger = false;
	}

	void Update()
	{
		if (inTrigger && Input.GetKeyDown(KeyCode.E))
		{
			DoorScript.doorKey = true;
			Destroy(gameObject);
		}
	}

	void OnGUI()
	{
		if (inTrigger)
		{
			GUI.Box(new Rect(0, 60, 200, 25), "Press E to take key");
		}
	}
}
