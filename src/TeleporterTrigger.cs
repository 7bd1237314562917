using UnityEngine;

public class TeleporterTrigger : IInteraction
{
    public GameObject teleporterToTrigger;
    public string message = "";

    void dispenseItem()
    {
    }

    // Start is called before the first frame update
    void Start() { }
    // Update is called once per frame
    void Update() { }

    public override void Interact(GameObject parent)
    {
        // Asks the target to trigger through its ITriggerable component, which it must have.
        teleporterToTrigger.GetComponent<ITriggerable>().TryTrigger();
    }
}
