/*
 * Groups the game's six inventories, assigned from outside through the properties, into one list
 * for item lookup, removal and clearing, and sizes the main inventory from a running row count.
 * PrepareForGame must come after all six properties are set, because it copies their current
 * references into the list and then resizes MainInventory.
 */
using UnityEngine;
using System.Collections.Generic;

//Keeps track of loosing inventory space
public class InventoryManager
{

    private int inventoryRows;
    private List<Inventory> inventoryList = new List<Inventory>();

    public InventoryManager()
    {

    }

    public Inventory GliderWingInventory { get; set; }
    public Inventory GliderBodyInventory { get; set; }
    public Inventory GliderNetInventory { get; set; }
    public Inventory MainInventory { get; set; }
    public Inventory AmeliaInventory { get; set; }
    public Inventory FranciscoInventory { get; set; }

    public void PrepareForGame()
    {
        InventorysIntoList();
        AddMainInventoryRows(2);
    }

    public void Reset()
    {
        foreach (Inventory inventory in inventoryList){
            inventory.deleteAllItems();
        }

        // Dropping the list after emptying it keeps a later PrepareForGame from adding the same
        // inventories twice.
        inventoryList.Clear();
    }

    public bool HasItem(Item askedItem){
        foreach(Inventory inventory in inventoryList){
            if (inventory.ContainsItem(askedItem)){
                return true;
            }
        }

        return false;
    }

    public bool HasItem(int askedID){
        return HasItem(GetScripts.GetGameMasterModel().ItemDataBase.getItemByID(askedID));
    }

    public void DeleteItem(int askedID){
        DeleteItem(GetScripts.GetGameMasterModel().ItemDataBase.getItemByID(askedID));
    }

    public void DeleteItem(Item askedItem)
    {
        foreach (Inventory inventory in inventoryList){
            if (inventory.ContainsItem(askedItem)){
                inventory.DeleteItemOfType(askedItem);
                // Only the first inventory holding the item loses it, in list order: main, Amelia,
                // Francisco, then the glider inventories.
                break;
            }
        }
    }

    public void AddMainInventoryRows(int rows)
    {
        inventoryRows += rows;

        // Rows accumulate across calls, but the grid shows at most 4 rows of 4; e.g. 2 start rows
        // plus an item's 3 gives 5, shown as 4, and removing that item returns to 2.
        MainInventory.SetHeightWidth(Mathf.Min(4, inventoryRows), 4);
        MainInventory.setImportantVariables();
        MainInventory.updateSlotAmount();
        MainInventory.adjustInventorySize();
        MainInventory.updatePadding();
        MainInventory.updateSlotSizeRuntime();
    }

    // -------------------- Help -------------------------------
    private void InventorysIntoList()
    {
        inventoryList.Add(MainInventory);
        inventoryList.Add(AmeliaInventory);
        inventoryList.Add(FranciscoInventory);

        inventoryList.Add(GliderWingInventory);
        inventoryList.Add(GliderBodyInventory);
        inventoryList.Add(GliderNetInventory);
    }

}
