using Ink.Runtime;
using UnityEngine;

/// <summary>
/// Holds a list of follow-up objects and item conditions, set in the inspector.
/// </summary>
public class BranchInteractable : IInteraction {
    public GameObject[] NextInteractable;
    public InvetoryItems[] Condition;
    public override void Interact(GameObject parent){
    }
    void Start(){}

    // Update is called once per frame
    void Update() {}
}
