/*
 * Puts the item's icon on this object's Image and refreshes the first child's Text with itemValue
 * every frame. item must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script goes on the icon for spawning the item
/// Assign Item on prefabs in editor
/// </summary>
public class ItemOnObject : MonoBehaviour
{
    public Item item;
    private Text text;

    void Update()
    {
        text.text = string.Empty + item.itemValue;
    }

    void Start()
    {
        this.transform.GetComponent<Image>().sprite = item.itemIcon;
        text = transform.GetChild(0).GetComponent<Text>();
    }
}
