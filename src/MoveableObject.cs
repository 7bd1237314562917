/*
 * Holds only a public number per object, one unless set otherwise.
 */
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
	public int objectNumber = 1;
}
