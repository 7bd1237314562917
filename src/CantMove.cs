/*
 * Temporarily overrides the player's move, rotate and look permissions for delay seconds on each
 * interaction, by pushing a game environment and popping it once the wait is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelnovan;

public class CantMove : IInteraction
{
    public float delay = 1.0f;
    public CharacterController player;
    public bool CanMove;
    public bool CanRotate;
    public bool CanLook;

    public override void Interact(GameObject parent)
    {
        StartCoroutine(LimitMovementFor(delay));
    }

    void Start() {}
    // Update is called once per frame
    void Update(){}

    IEnumerator LimitMovementFor(float _delay)
    {
        FlatGameEnv oldState = null;
        // PushState fills oldState by reference, and that same variable must reach PopState so the
        // earlier environment comes back after the wait.
        State.PushState(new GameEnv(canMove: CanMove, canRotate: CanRotate, canLook: CanLook), ref oldState);
        yield return new WaitForSeconds(_delay);
        State.PopState(ref oldState);
    }
}
