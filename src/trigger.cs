/*
 * Parents the assigned player to this object while inside the trigger so it follows its motion,
 * and unparents it on exit.
 */
using UnityEngine;

public class trigger : MonoBehaviour
{
    public GameObject playa;


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == (playa))
        {
            playa.transform.parent = transform;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == (playa))
        {
            playa.transform.parent = null;
        }
    }
}
