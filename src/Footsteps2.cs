/*
 * Plays the attached AudioSource with random volume and pitch. It does so each time the grounded
 * character controller has moved more than 16 units horizontally since the last step while no
 * sound is playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Footsteps2 : MonoBehaviour
{
    private Vector2 old_pos;
    private AudioSource audioSource;
    private CharacterController cc;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        cc = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only x and z are compared, so vertical movement never counts toward a step.
        Vector2 new_pos = new Vector2(cc.transform.position.x, cc.transform.position.z);
        if (cc.isGrounded)
        {
            if ((new_pos - old_pos).magnitude > 16f &&
            !GetComponent<AudioSource>().isPlaying)
            {
                old_pos = new_pos;
                audioSource.volume = Random.Range(0.5f, 1f);
                audioSource.pitch = Random.Range(0.85f, 1.3f);
                audioSource.Play();
            }
        }

    }
}
