/*
 * Holds the player's slot list and hides the inventory panel when the scene starts.
 */
using System.Collections.Generic;
using Pelnovan;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class Inventory : MonoBehaviour
{
    public List<Pelnovan.Slot> PlayerState = new List<Pelnovan.Slot>();
    public GameObject InventoryPanel;

    private void Start()
    {
        InventoryPanel.SetActive(false);
    }
}
