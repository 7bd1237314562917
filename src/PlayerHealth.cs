using UnityEngine;

/// <summary>
/// The player's health; DealDamage finds it on the object named "PlayerHealth".
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public int health = 100;

    public void DealDamage(int damage)
    {
        health -= damage;
    }
}
