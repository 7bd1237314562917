/*
 * Abstract component base for interactions run against a parent GameObject.
 */
using TinyRget;
using UnityEngine;

public abstract class IInteraction : MonoBehaviour
{
    internal bool blocking;

    public int Index;
    public abstract void Interact(GameObject parent);
}
