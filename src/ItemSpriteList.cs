/*
 * Maps item IDs, which start at 1, to sprites, so ID 1 uses index 0.
 */
using UnityEngine;

public class ItemSpriteList : MonoBehaviour
{
    public Sprite[] itemSprites;

    public Sprite SpriteByID(int id)
    {
        return itemSprites[id-1];
    }
}
