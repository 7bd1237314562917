/*
 * Key pickup. Any collider entering its trigger shows a message, and one second later the shared
 * DoorScript key flag is set and the pickup destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class doorKey : MonoBehaviour
{
    public bool keyGet;

    private void OnTriggerEnter(Collider other)
    {
        
        keyGet = true;
        StartCoroutine(getTheKey());
    
    }

    private void OnGUI()
    {
        if (keyGet == true)
        {
            GUI.Box(new Rect(0, 60, 200, 25), "Key obtained!");
        }
    }

    IEnumerator getTheKey()
    {
        
        yield return new WaitForSeconds(1.0f);
        DoorScript.doorKey = true;
        Destroy(this.gameObject);
    }
}
