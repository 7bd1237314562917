/*
 * Draws a laser from this object along its forward direction to the first collider on HitMask, or
 * maxLength units out on a miss, and sends a got-hit event to any Enemy it hits.
 */
using Bolt;
using Pelnovan;
using Pelnovan.Behaviors;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LazerBeam : MonoBehaviour
{

    LineRenderer lazerBeam;
    public LayerMask HitMask;
    public int maxLength = 500;

    // Start is called before the first frame update
    void Start()
    {
        lazerBeam = GetComponent<LineRenderer>();
    }

    public void RenderLaser()
    {
        // An inactive object leaves the line as it was.
        if(!gameObject.activeSelf){
            return;
        }

        lazerBeam.SetPosition(0, transform.position);      
        if(Physics.Raycast(transform.position, transform.forward, out var hit, float.PositiveInfinity, HitMask))
        {
            lazerBeam.SetPosition(1, hit.point);
            if(hit.collider) {
                // The Enemy may sit on a parent of the collider; the event goes to that Enemy's
                // object.
                var enemy = hit.collider.GetComponentInParent<Enemy>();
                
                if(enemy) {
                    CustomEvent.Trigger(enemy.gameObject, "got-hit");
                }
                
                Debug.Log("YOU HIT " + hit.collider.name);
            }
        }
        else
        {
            lazerBeam.SetPosition(1, transform.position + transform.forward * maxLength);
        }
    }
}
