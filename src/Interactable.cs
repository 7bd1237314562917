/*
 * Declares Interactable as a subclass of InteractableBase that adds no members.
 */
using UnityEngine;
using Bolt;
using Ludiq;
public class Interactable : InteractableBase
{
}
