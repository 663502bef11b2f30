/*
 * Holds one item's data as read from item JSON and applies its effects when it is consumed.
 * UseItem gets the shared StatsManager and checks each effect in turn. Each effect passes only if
 * its own percent roll through CheckPercentChance succeeds. The effect then reaches Amelia,
 * Francisco or the glider, depending on the slot owner and consumeForHumans. After any use of a
 * consumable item, the static OnItemConsumed event fires. getCopy gives callers a separate
 * instance so that per-instance counters can differ from the database entry.
 */
using System;

using UnityEngine;

[Serializable]
public class Item
{
    //query information
    public int itemID;
    public string itemName;
    public string itemDesc;
    public Sprite itemIcon;
    public float waterWorth;

    public bool consumeable;
    public bool inventoryItem;

    public bool consumeForHumans;
    /// <summary>
    /// In these pairs the Key is the amount or flag that gets applied, and the Value is the percent
    /// chance passed to CheckPercentChance.
    /// </summary>
    public SerialKeyValuePair<float, int> consumeHealth;
    public SerialKeyValuePair<float, int> consumeWater;
    public SerialKeyValuePair<bool, int> immunity;
    public SerialKeyValuePair<bool, int> getRemoveSickness;
    public SerialKeyValuePair<bool, int> getRemoveFracture;

    public ItemType itemType;
    public float waterWastage;
    public float speedImpact;
    public float maxHealth;
    public float waterStorage;

    public int inventoryRows;

    public float gliderSpeed;
    public float gliderNet;
    //Non serialized
    [NonSerialized] public int itemValue = 1;
    [NonSerialized] public int maxStack = 1;

    public Item getCopy()
    {
        // This is a shallow copy, so reference fields such as itemIcon still point to the same
        // Sprite as the original.
        return (Item)this.MemberwiseClone();
    }

    /// <summary>
    /// Returns true only if at least one stat was changed. A non-consumable item returns false
    /// before rolling anything and without firing OnItemConsumed.
    /// </summary>
    public bool UseItem(ConsumableSlot.ConsumabelSlotOwner slotOwner)
    {
        StatsManager statsManager = GetScripts.GetGameMasterView().Model.StatsManager;

        bool changed = false;

        if (!consumeable)
            return false;

        // A zero amount skips health entirely. consumeForHumans decides who can benefit, so a
        // human item used on the glider, or a glider item used on a person, does nothing here.
        if (consumeHealth.Key != 0 && CheckPercentChance(consumeHealth.Value))
        {
            if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.AMELIA && consumeForHumans)
            {
                statsManager.HealthAmelia.ChangeCurrentHealth(consumeHealth.Key);
                changed = true;
            }
            else if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.FRANCISCO && consumeForHumans)
            {
                statsManager.HealthFrancisco.ChangeCurrentHealth(consumeHealth.Key);
                changed = true;
            }
            else if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.GLIDER && !consumeForHumans)
            {
                statsManager.GliderManager.GliderHealth.ChangeCurrentHealth(consumeHealth.Key);
                changed = true;
            }
        }

        // Water goes to the single shared WaterManager, not to one traveller, and never applies to
        // the glider. Unlike health, there is no zero check on the amount.
        if (CheckPercentChance(consumeWater.Value) && slotOwner != ConsumableSlot.ConsumabelSlotOwner.GLIDER && consumeForHumans)
        {
            statsManager.WaterManager.ChangeCurrentWater(consumeWater.Key);
            changed = true;
        }

        // The Key is passed straight to SetSickness, so true and false both count as a change.
        // Immune travellers are skipped, and the glider never gets this effect.
        if (CheckPercentChance(getRemoveSickness.Value))
        {
            if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.AMELIA && !statsManager.HealthAmelia.IsImmune)
            {
                statsManager.HealthAmelia.SetSickness(getRemoveSickness.Key);
                changed = true;
            }
            else if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.FRANCISCO && !statsManager.HealthFrancisco.IsImmune)
            {
                statsManager.HealthFrancisco.SetSickness(getRemoveSickness.Key);
                changed = true;
            }
        }

        if (CheckPercentChance(getRemoveFracture.Value))
        {
            if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.AMELIA)
            {
                statsManager.HealthAmelia.SetFracture(getRemoveFracture.Key);
                changed = true;
            }
            else if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.FRANCISCO)
            {
                statsManager.HealthFrancisco.SetFracture(getRemoveFracture.Key);
                changed = true;
            }
        }

        // Immunity is only granted when the Key flag is true. It applies only to the two
        // travellers.
        if (immunity.Key && CheckPercentChance(immunity.Value))
        {
            if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.AMELIA)
            {
                statsManager.HealthAmelia.NowImmune();
                changed = true;
            }
            else if (slotOwner == ConsumableSlot.ConsumabelSlotOwner.FRANCISCO)
            {
                statsManager.HealthFrancisco.NowImmune();
                changed = true;
            }
        }

        // Listeners are notified even when every roll failed and changed is false.
        if (OnItemConsumed != null)
            OnItemConsumed(this, new ItemEventArgs(this));

        return changed;
    }

    /// <summary>
    /// The hash modulo 100 gives a value from 0 to 99, and the roll passes when that value is
    /// below chance. With chance 50, values 0 to 49 pass, which is 50 out of 100. With chance 0
    /// or less, nothing passes. A chance of 100 always passes.
    /// </summary>
    private bool CheckPercentChance(int chance)
    {
        uint randomVal = RandomHash.Hash();

        if (randomVal % 100 >= chance)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This is a static field, so one handler list is shared by every item.
    /// </summary>
    public static EventHandler<ItemEventArgs> OnItemConsumed;
}

public class ItemEventArgs : EventArgs
{
    public ItemEventArgs(Item eventItem)
    {
        EventItem = eventItem;
    }

    public Item EventItem { get; set; }
}
