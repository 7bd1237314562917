/*
 * Each frame, plays the audio source while the player is closer than triggerDistance and stops it
 * otherwise.
 */
using UnityEngine;

public class talktome : MonoBehaviour {

    public AudioSource audioSource;
    public GameObject player;

    public float triggerDistance = 3f;

    public float currentDistance = 1f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

        currentDistance = Vector3.Distance(player.transform.position, transform.position);

        if (currentDistance < triggerDistance)
        {
            // Play is called only when not already playing, so the clip is not restarted every
            // frame within range.
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
        else
        {
            if (audioSource.isPlaying)
            {
            audioSource.Stop();
            }

        }
	}
}
