/*
 * Decides the ending sequence from the model passed in. It checks the glider, then Amelia, then
 * Francisco, then applies a fallback that can rescue a failed run. It then picks a closing screen,
 * records the ending quest outcome and reports the result to analytics. CalculateScreens drives
 * the whole path, and the Calculate helpers write private outcome flags that later steps read, so
 * their call order matters. The result is an ordered array of screen numbers, each paired with the
 * influence icons shown on that screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndGameModel
{
    IGameMasterModel gmm;


    /// <summary>
    /// These values are stored in the result arrays as ints, so each member's position fixes its
    /// value (GLIDERSPEED is 0, QUEST is 8). Inserting a member shifts every later value.
    /// </summary>
    public enum InfluenceIcons
    {
        GLIDERSPEED,
        GLIDERHEALTH,
        HEALTH,
        SICKNESS,
        FRACTURE,
        WATER,
        EQUIPMENT,
        ITEMS,
        QUEST
    }

    /// <summary>
    /// The Calculate helpers set these outcome flags, and later steps and TrackOnAnalytics read
    /// them. ResetOutcomes clears them at the start of each CalculateScreens call.
    /// </summary>
    private bool gliderMakesIt;
    private bool ameliaMakesIt;
    private bool francisMakesIt;

    /// <summary>
    /// These record which alternative routes were taken and are read only by TrackOnAnalytics.
    /// </summary>
    private bool useTomas;
    private bool usePatrol;
    private bool usePassport;

    public EndGameModel(IGameMasterModel gmm)
    {
        this.gmm = gmm;
    }

    /// <summary>
    /// Screens are appended in display order. Each key is a screen number, and each value lists
    /// icon ints, or is null for the closing screen.
    /// </summary>
    public KeyValuePair<int, int[]>[] CalculateScreens()
    {
        List<KeyValuePair<int,int[]>> result = new List<KeyValuePair<int, int[]>>();

        // Clears flags from any earlier call so that a repeated calculation starts fresh.
        ResetOutcomes();

        KeyValuePair<int, int[]> outGlider = CalculateGlider();
        result.Add(outGlider);

        // The Tomas step needs gliderMakesIt, so it must run after CalculateGlider. When decision
        // 110 is in the quest log, it adds screen 9 and gives CalculateAmelia a bonus of 5.
        float ameliaBonus = 0;
        //Tomas
        if(gliderMakesIt && gmm.QuestLog.ContainsDecision(110))
        {
            int[] infTomas = new int[] { (int)InfluenceIcons.QUEST };
            var outTomas = new KeyValuePair<int, int[]>(9, infTomas);
            result.Add(outTomas);
            useTomas = true;
            ameliaBonus = 5;
        }

        // Amelia and Francisco are always calculated so their flags get set, but their screens are
        // added only when the characters before them made it.
        var outAmelia = CalculateAmelia(ameliaBonus);
        if(gliderMakesIt)
        {
            result.Add(outAmelia);
        }

        var outFranch = CalculateFrancisco();
        if (gliderMakesIt && ameliaMakesIt)
        {
            result.Add(outFranch);
        }

        // Fallback: if item 47 is held, CalculateGlove forces the glider and Amelia flags to true
        // and screen 10 is added. Francisco's screen is not added in that case, but his flag,
        // computed above, still chooses between screens 7 and 8 below.
        if (!gliderMakesIt || !ameliaMakesIt)
        {
            if(CalculateGlove())
            {
                int[] inf = new int[] { (int)InfluenceIcons.QUEST };
                var outPatrol = new KeyValuePair<int, int[]>(10, inf);
                result.Add(outPatrol);
                usePatrol = true;
            }
        }

        //GameOver
        Quest quest = gmm.QuestDatabase.QuestByID(QuestDatabase.ENDING_QUEST);
        // After the fallback, this branch is reached only when the glider or Amelia failed without
        // item 47. It adds screen 6 with quest outcome index 5; screens 7 and 8 use outcome
        // indexes 4 and 3.
        if (!gliderMakesIt || !ameliaMakesIt)
        {
            result.Add(new KeyValuePair<int,int[]>(6, null));
            gmm.QuestLog.AddQuest(quest.appearsInLog,quest.outcomes[5].appearsInLog, quest.questID, quest.outcomes[5].outcomeID);
        }
        else if(gliderMakesIt && ameliaMakesIt && !francisMakesIt)
        {
            result.Add(new KeyValuePair<int, int[]>(7, null));
            gmm.QuestLog.AddQuest(quest.appearsInLog, quest.outcomes[4].appearsInLog, quest.questID, quest.outcomes[4].outcomeID);
        }
        else
        {
            gmm.QuestLog.AddQuest(quest.appearsInLog, quest.outcomes[3].appearsInLog, quest.questID, quest.outcomes[3].outcomeID);
            result.Add(new KeyValuePair<int, int[]>(8, null));
        }

        // Reports the flags after the fallback may have changed them.
        TrackOnAnalytics();
            
        return result.ToArray();
    }

    /// <summary>
    /// The score is the speed term plus glider health. Passing needs at least 40 and a glider that
    /// can fly. Example: SpeedBoost 0.5 and health 20 give 50+25-30+20 = 65, which is screen 1.
    /// SpeedBoost 0 and health 10 give 30, which is screen 0.
    /// </summary>
    private KeyValuePair<int, int[]> CalculateGlider()
    {
        float health = 0;
        /**
         * 50 is base speed:
         * 0% -> 50
         * 50% -> 75
         * 100% -> 100
         * However only 50 are calculated so only -30 per speed booster
         */
        health += 50 + gmm.StatsManager.GliderManager.SpeedBoost * 50 - 30;
        health += gmm.StatsManager.GliderManager.GliderHealth.CurrentHealth;

        int[] inf = new int[] { (int)InfluenceIcons.GLIDERSPEED, (int)InfluenceIcons.GLIDERHEALTH};

        if(health >= 40 && gmm.IsGliderComplete)
        {
            gliderMakesIt = true;
            return new KeyValuePair<int,int[]>(1, inf);
        }
        else
        {
            gliderMakesIt = false;
            return new KeyValuePair<int, int[]>(0, inf);
        }
    }

    /// <summary>
    /// The score is the bonus plus health, minus 5 each for sickness and fracture, plus 5 if her
    /// inventory holds any item. A score of 10 or more gives screen 3, otherwise screen 2. Example:
    /// health 8, sick, one item and the bonus of 5 give 5+8-5+5 = 13, which is screen 3.
    /// </summary>
    private KeyValuePair<int, int[]> CalculateAmelia(float bonus)
    {
        float health = bonus;
        health += gmm.StatsManager.HealthAmelia.CurrentHealth;

        health += CheckSicknessDisease(gmm.StatsManager.HealthAmelia);
        health += CheckEquipment(gmm.StatsManager.InventoryManager.AmeliaInventory);

        var inf = BasicCharacterIcons(gmm.StatsManager.HealthAmelia, gmm.StatsManager.InventoryManager.AmeliaInventory);
        // The bonus is above zero only when the Tomas step ran, so the QUEST icon marks that help.
        if (bonus > 0)
        {
            inf.Add((int)InfluenceIcons.QUEST);
        }

        if(health >= 10)
        {
            ameliaMakesIt = true;
            return new KeyValuePair<int, int[]>(3, inf.ToArray());
        }
        else
        {
            ameliaMakesIt = false;
            return new KeyValuePair<int, int[]>(2, inf.ToArray());
        }
    }

    /// <summary>
    /// Holding item 48 or 26 together with item 50 passes immediately with screen 11 and only the
    /// ITEMS icon, skipping the health score.
    /// </summary>
    private KeyValuePair<int, int[]> CalculateFrancisco()
    {
        //alternative critera:
        if (gmm.StatsManager.InventoryManager.HasItem(48)//Passport
            || gmm.StatsManager.InventoryManager.HasItem(26))//Visakarte
        {
            if (gmm.StatsManager.InventoryManager.HasItem(50))//Visum
            {
                francisMakesIt = true;
                int[] infPassport = new int[] {(int) InfluenceIcons.ITEMS };
                var p = new KeyValuePair<int,int[]>(11, infPassport);
                usePassport = true;
                return p;
            }
        }

        // The score is health plus a tenth of the current water, minus 5 per sickness or fracture,
        // plus 5 for any inventory item. A score of 25 or more gives screen 5, otherwise screen 4.
        // Example: health 15, water 60, a fracture and an empty inventory give 15+6-5 = 16, which
        // is screen 4.
        float health = 0;
        health += gmm.StatsManager.HealthFrancisco.CurrentHealth;
        health += gmm.StatsManager.WaterManager.CurrentWater/10;
        health += CheckSicknessDisease(gmm.StatsManager.HealthFrancisco);
        health += CheckEquipment(gmm.StatsManager.InventoryManager.FranciscoInventory);

        var inf = BasicCharacterIcons(gmm.StatsManager.HealthFrancisco, gmm.StatsManager.InventoryManager.FranciscoInventory);
        inf.Add((int)InfluenceIcons.WATER);

        if (health >= 25)
        {
            francisMakesIt = true;
            return new KeyValuePair<int, int[]>(5, inf.ToArray());
        }
        else
        {
            francisMakesIt = false;
            return new KeyValuePair<int, int[]>(4, inf.ToArray());
        }
    }

    /// <summary>
    /// Overwrites the flags already set by CalculateGlider and CalculateAmelia when item 47 is
    /// held. The caller invokes this only when one of them failed.
    /// </summary>
    private bool CalculateGlove()
    {
        if (gmm.StatsManager.InventoryManager.HasItem(47))
        {
            gliderMakesIt = true;
            ameliaMakesIt = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 0, -5 or -10.
    /// </summary>
    private float CheckSicknessDisease(HealthManagerModel manager)
    {
        float result = 0;
        if(manager.IsSick)
        {
            result -= 5;
        }
        if(manager.HasFracture)
        {
            result -= 5;
        }
        return result;
    }

    /// <summary>
    /// Adds 5 for a non-empty inventory, however many items it holds.
    /// </summary>
    private float CheckEquipment(Inventory inventory)
    {
        float result = 0;
        if (inventory.ItemsInInventory.Count > 0)
        {
            result += 5;
        }
        return result;
    }

    /// <summary>
    /// The icons mirror the score terms: HEALTH always, then SICKNESS, FRACTURE and EQUIPMENT when
    /// those terms applied. Callers may append more icons to the returned list.
    /// </summary>
    private List<int> BasicCharacterIcons(HealthManagerModel manager, Inventory inventory)
    {
        List<int> result = new List<int>();
        result.Add((int)InfluenceIcons.HEALTH);
        if(manager.IsSick)
        {
            result.Add((int)InfluenceIcons.SICKNESS);
        }
        if (manager.HasFracture)
        {
            result.Add((int)InfluenceIcons.FRACTURE);
        }
        if (inventory.ItemsInInventory.Count > 0)
        {
            result.Add((int)InfluenceIcons.EQUIPMENT);
        }
        return result;
    }

    /// <summary>
    /// CalculateScreens dereferences the model throughout, so it cannot run after this.
    /// </summary>
    public void Reset()
    {
        gmm = null;
    }


    private void ResetOutcomes()
    {
        gliderMakesIt = false;
        ameliaMakesIt = false;
        francisMakesIt = false;
        useTomas = false;
        usePatrol = false;
        usePassport = false;
    }

    private void TrackOnAnalytics()
    {
        // Bools print as True or False, for example "Glider: True Amelia: True Francisco: False".
        string gUATrackingEventER1 = "Glider: " + gliderMakesIt +
            " Amelia: " + ameliaMakesIt +
            " Francisco: " + francisMakesIt;

        string gUATrackingEventER2 = "Tomas: " + useTomas +
            " Patrol: " + usePatrol +
            " Passport: " + usePassport;

        CydaNix.AnalyticsCommon.GUAGameWon(gUATrackingEventER1, gUATrackingEventER2);
    }
}
