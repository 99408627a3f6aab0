/*
 * Shows the end-of-level score popup, then walks the player through what was gathered before
 * leaving the level. Show fills in the score, time and chest views. ShowGathered opens the
 * ingredient panel if any gathered item name contains "Ingredient", or else the rune panel, or
 * else hands over to ShowWoodenTables. ShowWoodenTables opens the table panel or calls Continue.
 * Continue commits the gathered items and returns to the last scene. Each panel groups the level's
 * gathered items by name into one slot per distinct name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Statistics : PopupWindow
{
    [SerializeField]
    private Text ForCompleteValue;
    [SerializeField]
    private Text TimeValue;
    [SerializeField]
    private Text TimeSecondsValue;

    [SerializeField]
    private Text ResourceValue;
    [SerializeField]
    private Text TotalValue;

    [SerializeField]
    private Image Chest;
    [SerializeField]
    private Sprite ChestNormal;
    [SerializeField]
    private Sprite ChestPerfect;
    [SerializeField]
    private Text Perfect;
    [SerializeField]
    private Text Normal;


    [SerializeField] 
    private StatisticsIngredient Ingredient;
    [SerializeField]
    private StatisticsIngredient Rune;
    [SerializeField]
    private StatisticsIngredient WoodenTable;

    /// <summary>
    /// Loaded again from Resources on every Show call.
    /// </summary>
    private AudioData showSound;
    
    /// <summary>
    /// Scores are summed for the total; gold picks the perfect or normal chest and label.
    /// </summary>
    public void Show(int scoresForComplete, int scoresForTime, int scoresForResources, float time, bool gold)
    {
        showSound = Resources.Load<AudioData>("Fireworks");
       
        SceneSingleton<AudioManager>.Instance.PlaySound(showSound);
        // The window is shown before its texts are set, all within this same call.
        Show();

        Chest.sprite = gold ? ChestPerfect : ChestNormal;
        // Resizes the chest to the chosen sprite's own pixel size, since the two sprites may
        // differ.
        Chest.SetNativeSize();
        Perfect.gameObject.SetActive(gold);
        Normal.gameObject.SetActive(!gold);

        ForCompleteValue.text = scoresForComplete.ToString();
        TimeValue.text = scoresForTime.ToString();
        ResourceValue.text = scoresForResources.ToString();
        // For example, 100, 50 and 25 give a total of 175.
        TotalValue.text = (scoresForComplete + scoresForTime + scoresForResources).ToString();

        TimeSpan span = TimeSpan.FromSeconds(time);
        // Only the minutes and seconds parts are shown: 125.7 seconds gives "02:05", and 3700
        // seconds gives "01:40" because the hour part is left out.
        TimeSecondsValue.text = string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }

    /// <summary>
    /// With no gathered items at all, it goes straight to the wooden table step.
    /// </summary>
    public void ShowGathered()
    {
        
        if (Level.Instance.GatheredInventoryItems.Count > 0)
        {
            // Closes the score popup before a gathered-items panel replaces it.
            Close();
            // Groups items by name, so each distinct name gets one slot and its list holds every
            // copy gathered.
            var gatheredIngredients = new Dictionary<string, List<InventoryItem>>();

            foreach (var item in Level.Instance.GatheredInventoryItems)
            {
                if (item.name.Contains("Ingredient"))
                {
                    if (!gatheredIngredients.ContainsKey(item.name))
                        gatheredIngredients.Add(item.name, new List<InventoryItem>());
                    gatheredIngredients[item.name].Add(item);
                }
            }

            if (gatheredIngredients.Count > 0)
            {
                int index = 0;
                // Hides every slot first so that only the slots filled below stay visible.
                foreach (var item in Ingredient.Items)
                   {
                       item.gameObject.SetActive(false);
                   }

                // Fills slots in the dictionary's key order, one per name, so Items needs at least
                // as many entries as there are distinct names.
                foreach (var itemName in gatheredIngredients.Keys)
                {
                    Ingredient.Items[index].gameObject.SetActive(true);
                    Ingredient.Items[index]._Image.sprite = gatheredIngredients[itemName][0].GetActiveSprite();
                    // Shows the localized name with the copy count: two items sharing a name give
                    // "(+2)".
                    Ingredient.Items[index]._Text.text = SceneSingleton<LocalizationManager>.Instance.GetString(gatheredIngredients[itemName][0].LocaleName) + " (+"+gatheredIngredients[itemName].Count +")";
                    index++;
                }
                Ingredient.Show();
                // Sets the profile flag that marks the backpack as having something new.
                ProfileManager.GetCurrentProfile().NewInBackpack = true;
            }
            else
            {
                // Runes are only collected when no ingredient was found, so one call shows at most
                // one of these two panels.
                var gatheredRunes = new Dictionary<string, List<InventoryItem>>();

                foreach (var item in Level.Instance.GatheredInventoryItems)
                {
                    if (item.name.Contains("Rune"))
                    {
                        if (!gatheredRunes.ContainsKey(item.name))
                            gatheredRunes.Add(item.name, new List<InventoryItem>());
                        gatheredRunes[item.name].Add(item);
                    }
                }

                if (gatheredRunes.Count > 0)
                {
                    int index = 0;
                    foreach (var item in Rune.Items)
                    {
                        item.gameObject.SetActive(false);
                    }

                    foreach (var itemName in gatheredRunes.Keys)
                    {
                        Rune.Items[index].gameObject.SetActive(true);
                        Rune.Items[index]._Image.sprite = gatheredRunes[itemName][0].GetActiveSprite();
                        // Rune slots show only the localized name, with no count.
                        Rune.Items[index]._Text.text = SceneSingleton<LocalizationManager>.Instance.GetString(gatheredRunes[itemName][0].LocaleName);
                        index++;
                    }
                    Rune.Show();
                    ProfileManager.GetCurrentProfile().NewInBackpack = true;
                }
                else
                {
                    ShowWoodenTables();
                }
            }
        }
        else
        {
            ShowWoodenTables();
        }
       
    }

    /// <summary>
    /// Shows gathered wooden tables, or continues straight on if there are none or nothing was
    /// gathered.
    /// </summary>
    public void ShowWoodenTables()
    {
       
        if (Level.Instance.GatheredInventoryItems.Count > 0)
        {
            Close();
            var gatheredTables = new Dictionary<string, List<InventoryItem>>();
            foreach (var item in Level.Instance.GatheredInventoryItems)
            {
                if (item.name.Contains("WoodenTable"))
                {
                    if (!gatheredTables.ContainsKey(item.name))
                        gatheredTables.Add(item.name, new List<InventoryItem>());
                    gatheredTables[item.name].Add(item);
                }
            }

            if (gatheredTables.Count > 0)
            {
                int index = 0;
                foreach (var item in WoodenTable.Items)
                {
                    item.gameObject.SetActive(false);
                }

                foreach (var itemName in gatheredTables.Keys)
                {
                    WoodenTable.Items[index].gameObject.SetActive(true);
                    WoodenTable.Items[index]._Image.sprite = gatheredTables[itemName][0].GetActiveSprite();
                    // Table slots show only an image; the label is cleared so text from an earlier
                    // use does not remain.
                    WoodenTable.Items[index]._Text.text = string.Empty;
                    index++;
                }
                // Sets the profile flag that marks achievements as having something new.
                ProfileManager.GetCurrentProfile().NewInAchievements = true;
                WoodenTable.Show();
            }
            else
            {
                Continue();
            }
        }
        else
        {
            Continue();
        }
    }

    /// <summary>
    /// Ends the statistics flow.
    /// </summary>
    public void Continue()
    {
        // Commits the gathered items before the scene switch.
        Level.Instance.CommitGatheredItems();
        SceneSingleton<SceneSwitcher>.Instance.SwitchTo(SceneSingleton<SceneSwitcher>.Instance.LastSceneName,false);
    }

}
