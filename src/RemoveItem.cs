using UnityEngine;

public class RemoveItem : IInteraction
{
    Inventory InventorySystem;
    public string ItemToRemove;
    public override void Interact(GameObject parent)
    {
        // Only Pelnovan.State changes here. Start still needs "Inventory System" and its first
        // child to exist.
        Pelnovan.State.RemoveItem(ItemToRemove);
    }


    // Start is called before the first frame update
    void Start()
    {
        InventorySystem = GameObject.Find("Inventory System").transform.GetChild(0).gameObject.GetComponent<Inventory>();
    }
    // Update is called once per frame
    void Update(){}
}
