/*
 * Asset type pairing a name with a model prefab, creatable from the asset menu.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "My new avatar.asset", menuName = "Create New Avatar")]
[System.Serializable]
public class AvatarAsset : ScriptableObject
{    
   [SerializeField] public string Name;
   [SerializeField] public GameObject ModelPrefab;
}
