/*
 * Deals damageToDeal to the PlayerHealth component on the object named PlayerHealth when
 * interacted with.
 */
using UnityEngine;

public class DealDamage : IInteraction
{
    private PlayerHealth playerHealth;
    public int damageToDeal;
    public override void Interact(GameObject parent)
    {
        // Skipped when Start found no PlayerHealth or the damage is zero.
        if(playerHealth != null && damageToDeal != 0)
        {
            GameObject.Find("PlayerHealth").GetComponent<PlayerHealth>().DealDamage(damageToDeal);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        playerHealth = GameObject.Find("PlayerHealth").GetComponent<PlayerHealth>();
    }
}
