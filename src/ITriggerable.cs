/*
 * Abstract component base exposing a single parameterless trigger attempt.
 */
using TinyRget;
using UnityEngine;

public abstract class ITriggerable : MonoBehaviour
{
    public abstract void TryTrigger();
}
