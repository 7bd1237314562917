/*
 * Cycles the MeshRenderer's material through the list, advancing one entry every MaterialRate
 * seconds and wrapping around.
 */
using System.Collections.Generic;
using UnityEngine;

public class tv_programming : MonoBehaviour
{
    public List<Material> materials;

    private float totalTime;
    public float MaterialRate = 1f;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        totalTime += Time.deltaTime;

        // With rate 1 and three materials, at 4.5 s the index is 4 % 3 = 1.
        Material newMaterial = materials[(int)(totalTime / MaterialRate) % materials.Count];

        gameObject.GetComponent<MeshRenderer>().material = newMaterial;
    }
}
