/*
 * Holds one player's saved data for ProfileManager's JSON file: public fields for settings and
 * progress flags, and private [JsonInclude] collections reached through methods. Missing keys read
 * as 0 for counts, grades and gathered drops, while an achievement result is created and stored on
 * first request. Each item has a count and a grade, and equipping maps an item type to a slot id.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

[Serializable]
public class PlayerProfile
{
    public string PlayerName;
    public int GameMode = -1;

    public float MusicVolume = 1f;
    public float SoundVolume = 1f;
    public bool Fullscreen;
    public bool ShowTutor = true;

    public bool MainGameComplete;
    public bool NewInAchievements;
    public bool NewInBackpack;
    public bool BoyTutorComplete;
    public bool GirlTutorComplete;

    /// <summary>
    /// It has no initializer, so it stays null in a new profile until InitLevelResults;
    /// GetLevelResults returns this list itself.
    /// </summary>
    [JsonInclude]
    private List<LevelResult> LevelResults;
    [JsonInclude]
    private int CurrentLevel;
    [JsonInclude]
    private Dictionary<string, Profile.AchievementResult> AchievementResults = new Dictionary<string, Profile.AchievementResult>();
    [JsonInclude]
    private Dictionary<string, int> InventoryCounts = new Dictionary<string, int>();
    [JsonInclude]
    private Dictionary<string, int> InventoryGrades = new Dictionary<string, int>();
    // item type -> hero slot id ("" for a consumable)
    [JsonInclude]
    private Dictionary<string, string> EquippedItems = new Dictionary<string, string>();
    // "dropsId/dropName" -> count
    [JsonInclude]
    private Dictionary<string, int> DropsGathered = new Dictionary<string, int>();

    public List<LevelResult> GetLevelResults()
    {
        return LevelResults;
    }

    public void InitLevelResults(int count)
    {
        // Replaces any earlier results with count fresh ones.
        LevelResults = new List<LevelResult>();
        for (int i = 0; i < count; i++)
        {
            LevelResults.Add(new LevelResult());
        }
    }

    public int GetCurrentLevel()
    {
        return CurrentLevel;
    }

    public void SetCurrentLevel(int index)
    {
        CurrentLevel = index;
    }

    public Profile.AchievementResult GetAchievementResult(string achievementName)
    {
        Profile.AchievementResult result;
        // Looking up an unknown name adds an entry as a side effect.
        if (!AchievementResults.TryGetValue(achievementName, out result))
        {
            result = new Profile.AchievementResult();
            AchievementResults.Add(achievementName, result);
        }
        return result;
    }

    public int GetInventoryItemCount(string itemType)
    {
        int count;
        InventoryCounts.TryGetValue(itemType, out count);
        return count;
    }

    public int GetInventoryItemGrade(string itemType)
    {
        int grade;
        InventoryGrades.TryGetValue(itemType, out grade);
        return grade;
    }

    public void AddInventoryItem(string itemType, bool consumable)
    {
        // Consumables stack, so two calls give a count of 2. Any other item is added once with
        // count 1 and grade 1, and later additions change nothing.
        if (consumable)
        {
            InventoryCounts[itemType] = GetInventoryItemCount(itemType) + 1;
        }
        else if (GetInventoryItemCount(itemType) == 0)
        {
            InventoryCounts[itemType] = 1;
            InventoryGrades[itemType] = 1;
        }
    }

    public void ConsumeInventoryItem(string itemType, int count)
    {
        // Level uses up every equipped or used consumable its bonuses name at the end, owned or not: a count never goes below none.
        InventoryCounts[itemType] = Math.Max(0, GetInventoryItemCount(itemType) - count);
    }

    public void UpgradeInventoryItem(string itemType)
    {
        // An item that was never added goes from grade 0 to grade 1 here.
        InventoryGrades[itemType] = GetInventoryItemGrade(itemType) + 1;
    }

    public void EquipItem(string itemType, string slotId)
    {
        EquippedItems[itemType] = slotId;
    }

    public void UnequipItem(string itemType)
    {
        EquippedItems.Remove(itemType);
    }

    public bool IsItemEquipped(string itemType)
    {
        return EquippedItems.ContainsKey(itemType);
    }

    public string GetEquippedItemType(string slotId)
    {
        // Returns the first item with that slot id; when several items share one, such as
        // consumables under "", which one comes back depends on the dictionary's enumeration
        // order.
        foreach (var equipped in EquippedItems)
        {
            if (equipped.Value == slotId)
            {
                return equipped.Key;
            }
        }
        return null;
    }

    public int GetDropGathered(int dropsId, string dropName)
    {
        int count;
        DropsGathered.TryGetValue(dropsId + "/" + dropName, out count);
        return count;
    }

    public void AddDropGathered(int dropsId, string dropName, int count)
    {
        // The key joins the two parts, so dropsId 3 and the name Stone use "3/Stone"; the count is
        // added to the stored one.
        DropsGathered[dropsId + "/" + dropName] = GetDropGathered(dropsId, dropName) + count;
    }
}
