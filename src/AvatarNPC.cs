/*
 * Keeps one hidden copy of the assigned avatar's model prefab as a child of this object, in edit
 * mode as well. Awake and each inspector change rebuild it: DestroyAndCreate hands the old copy to
 * a coroutine that removes it a frame later, then spawns a new one at the local origin.
 */
using mango;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AvatarNPC : MonoBehaviour
{
    public AvatarAsset Avatar;

    GameObject go;

    void Awake()
    {
        DestroyAndCreate();
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Destroy(GameObject go)
    {
        yield return null;
        DestroyImmediate(go);
    }

    void DestroyAndCreate()
    {
        if (go!=null)
        {
            StartCoroutine(Destroy(go));
            go = null;
        }

        if (Avatar != null)
        {
            go = Instantiate(Avatar.ModelPrefab, this.transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localRotation = Quaternion.identity;
            // HideAndDontSave keeps the rebuilt copies out of the hierarchy and out of the saved
            // scene.
            go.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 1, 1, 0.25f);
        Gizmos.DrawCube(transform.position,new Vector3(0.25f, 0.05f, 0.25f));
    }

    private void OnValidate() {
        DestroyAndCreate();
    }
}
