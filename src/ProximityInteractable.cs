/*
 * Calls Interact on an InteractableBase, added at Start, when the player's CharacterController
 * comes within radious. The interacting flag makes it fire once per entry. With MultipleShot,
 * leaving the radius clears the flag and the interaction counter so the next entry fires again.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ProximityInteractable : MonoBehaviour
{
    private InteractableBase Interactable;

    public CharacterController player;
    [TextArea(3, 10)]
    [FormerlySerializedAs("CheckFailMessages")]
    public string[] ObsoleteCheckFailMessages;

    public float radious = 5;
    public float distsance;
    public bool MultipleShot = false;
    bool interacting = false;

    // Use this for initialization
    void Start()
    {
        Interactable = gameObject.AddComponent<InteractableBase>();

        if (player == null)
        {
            player = GameObject.Find("playa").GetComponent<CharacterController>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Interactable != null)
        {
            if (player != null)
            {

                distsance = (Vector3.Distance(transform.position, player.transform.position));
                // At exactly the radius neither branch runs. Without MultipleShot, interacting
                // stays true after the first trigger.
                if (distsance < radious && !interacting)
                {
                    interacting = true;
                    Interactable.Interact();
                }
                else if (distsance > radious && interacting && MultipleShot)
                {
                    interacting = false;
                    Interactable.interactionCounter = 0;
                }
            }

        }


    }
}
