using UnityEngine;

public class DoorScript : MonoBehaviour
{
    //if the door has a key or not
    public static bool doorKey;
    //is door open or close
    public bool open;
    public bool close;
    //detect if in trigger
    public bool inTrigger;
    public AudioSource openSound;
    public AudioSource closeSound;

    //is in trigger of the door
    private void OnTriggerEnter(Collider other)
    {//check if other has tag Player

        if (other.gameObject.tag == "Player")
        {
            inTrigger = true;
        }
    }

    //exit door trigger
    private void OnTriggerExit(Collider other)
    {//check if other has tag Player

        if (other.gameObject.tag == "Player")
        {
            inTrigger = false;
        }
    }

    //during game
    private void Update()
    {
        if (inTrigger == true)
        {//if door is close
            if (close == true)
            {//use key
                // doorKey is static, so one key opens every door and the flag survives scene
                // reloads.
                if (doorKey == true)
                {
                    if (Input.GetKeyDown("e"))
                    {//then can open
                        open = true;
                        close = false;
                        openSound.Play();
                    }
                }
            }

            else if (Input.GetKeyDown("e"))
            {
                // Closing needs no key; this also runs when open and close both start false.
                close = true;
                open = false;
                closeSound.Play();
            }
        }

        //open and close door
        if (open == true)
        {
            // Turns toward world yaw -90 at 200 degrees per second, so a full swing from yaw 0
            // takes 0.45 s.
            Quaternion targetRotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, -90, 0), Time.deltaTime * 200);
            transform.rotation = targetRotation;
        }
        else
        {
            // Closed means world yaw 0, so the door's closed pose must face that way in the scene.
            Quaternion targetRotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 200);
            transform.rotation = targetRotation;
        }
    }

    //GUI to notify player
    private void OnGUI()
    {
        if (inTrigger == true)
        {
            if (open == true)
            {
                GUI.Box(new Rect(0, 0, 200, 25), "Press E to close");
            }
            else
            {
                if (doorKey == true)
                {
                    GUI.Box(new Rect(0, 0, 200, 25), "Press E to open");
                }
                else
                {
                    GUI.Box(new Rect(0, 0, 200, 25), "Need a key!");
                }
            }
        }
    }
}
