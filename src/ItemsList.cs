using System.Collections.Generic;
using Pelnovan;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ItemDetails
{
  public Sprite image;
  public string ItemName;
  public string description;
  public string id;
  public Color bgColor = Color.white;
}
public class ItemsList : MonoBehaviour
{
  public List<ItemDetails> items = new List<ItemDetails>();

  // Start is called before the first frame update
  void Start()
  {
  }

  public ItemDetails getItemByID(string id){
    // Returns the first item with that id, or null if there is none. With duplicate ids, later
    // entries are never returned.
    return items.Find(x => x.id == id);
  }

  // Update is called once per frame
  void Update()
  {

  }
}
