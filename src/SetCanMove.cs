/*
 * Sets the static PlayerMovement2.canMove flag to value on every interaction, where it stays until
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCanMove : IInteraction {
    
    public CharacterController player;
    public bool value;

    public override void Interact(GameObject parent)
    {
        PlayerMovement2.canMove = value;
    }

    void Start() {}

    // Update is called once per frame
    void Update(){}
}
