/*
 * Builds the item catalogue once on construction by reading JSON/items.json from streaming assets
 * with Json.NET. Lookups scan the in-memory list and hand back the shared instances. SaveItem
 * writes placeholder items to the persistent data path, which is a different location from the one
 * LoadItems reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public class ItemDatabase
{
    private List<Item> _itemList = new List<Item>();

    public ItemDatabase()
    {
        LoadItems();
    }

    /// <summary>
    /// Returns the first match in the list, which is the shared instance and not a copy. An unknown
    /// ID logs a warning and returns null, so callers must check for null.
    /// </summary>
    public Item getItemByID(int ID)
    {
        foreach (Item item in _itemList)
        {
            if (item.itemID == ID)
                return item;
        }

        Debug.LogWarning("No item with ID: " + ID);
        return null;
    }

    //The only thing we are allowed to return
    public List<Item> ItemList { get { return _itemList; } }

    public List<Item> ItemsByValue(float waterWorth)
    {
        List<Item> items = new List<Item>();
        foreach (Item item in _itemList)
        {
            // Stored values are ten times the argument, so passing 0.5 matches items with
            // waterWorth 5. The comparison is exact float equality.
            if (item.waterWorth == waterWorth * 10)
            {
                items.Add(item);
            }
        }

        return items;
    }

    private void SaveItem()
    {
        // Builds two identical placeholder items, both with ID 1, and appends them to the loaded
        // list before serializing the whole list.
        for (int i = 0; i < 2; i++)
        {
            Item item = new Item();
            //query information
            item.itemID = 1;
            item.itemName = "Item name";
            item.itemDesc = "Item description";
            item.waterWorth = 1.0f;
            item.consumeable = false;
            item.inventoryItem = false;
            item.consumeHealth = new SerialKeyValuePair<float, int>(1.0f, 50);
            item.consumeWater = new SerialKeyValuePair<float, int>(1.0f, 50);
            item.immunity = new SerialKeyValuePair<bool, int>(false, 0);
            item.getRemoveSickness = new SerialKeyValuePair<bool, int>(false, 0);
            item.itemType = ItemType.NO_INVENTORY;
            item.waterWastage = 1.0f;
            item.speedImpact = 1.0f;
            item.maxHealth = 1.0f;
            item.waterStorage = 1.0f;
            item.inventoryRows = 0;
            item.gliderSpeed = 1.0f;
            item.gliderNet = 1.0f;

            _itemList.Add(item);
        }

        string path = Application.persistentDataPath + "/items.json";
        string json = JsonConvert.SerializeObject(_itemList);

        File.WriteAllText(path, json);

        Debug.Log("Items saved");
    }

    public void LoadItems()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "JSON/items.json");
        string json = string.Empty;

        // WWW reads the path through Unity's loader, since streaming assets can sit inside an
        // archive on some platforms. The empty loop blocks the calling thread until the read
        // finishes.
        WWW www = new WWW(path);
        while (!www.isDone) { }

        if (www.error != null)
        {
            Debug.LogError("JSON missing");
            return;
        }

        json = www.text;

        // AddRange appends to the list, so calling LoadItems again adds every item a second time.
        _itemList.AddRange(JsonConvert.DeserializeObject<Item[]>(json));
    }
}
