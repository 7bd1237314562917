/*
 * Plays a surface-dependent footstep for a grounded character controller. A step fires once the
 * controller has moved more than StepDistance on the horizontal plane and the previous sound has
 * ended. Volume and pitch are randomized, a downward raycast finds the ground's tag, and the clip
 * is taken from the shared FootstepLookup.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Footsteps : MonoBehaviour
{
    private Vector2 old_pos;
    public float StepDistance = 7f;
    private AudioSource audioSource;
    private FootstepLookup footstepLookup;
    private CharacterController cc;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        cc = GetComponent<CharacterController>();
        footstepLookup = GameObject.Find("FootstepLookup").GetComponent<FootstepLookup>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 new_pos = new Vector2(cc.transform.position.x, cc.transform.position.z);
        if (cc.isGrounded)
        {
            if ((new_pos - old_pos).magnitude > StepDistance &&
            !GetComponent<AudioSource>().isPlaying)
            {
                old_pos = new_pos;
                audioSource.volume = Random.Range(0.5f, 1f);
                audioSource.pitch = Random.Range(0.85f, 1.3f);
                RaycastHit hit;
                // If the raycast hits nothing, the clip is left unchanged and the previous clip
                // plays again.
                if (Physics.Raycast(cc.bounds.center, Vector3.down, out hit, Mathf.Infinity))
                {
                    string tag = hit.collider.gameObject.tag;
                    // Way harder than it should be since you can't just pass unity tags
                    if (footstepLookup.map.ContainsKey(tag))
                    {
                        audioSource.clip = footstepLookup.map[tag];
                    }
                    else
                    {
                        // The lookup map must contain a "default" label, or this dictionary
                        // indexer throws.
                        audioSource.clip = footstepLookup.map["default"];
                    }
                }
                audioSource.Play();
            }
        }


    }
}
