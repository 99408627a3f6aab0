/*
 * Drives a level walkthrough screen that fills a list with one button per level in the storyline's
 * order. Picking a level shows its number, name, screenshot and a guide text built from localized
 * strings. While the screen is enabled, every child of the current level object is hidden, and
 * Escape closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Strategy : MonoBehaviour
{
    [SerializeField]
    private RectTransform _levelsList;
    [SerializeField]
    private Text _levelsNum;
    [SerializeField]
    private Text _levelsName;
    [SerializeField]
    private Image _screenshot;
    [SerializeField]
    private List<Sprite> _screenshotsList;
    [SerializeField]
    private Text _walkthru;
    [SerializeField]
    private Scrollbar _guidescroll;
	[SerializeField]
	private GameObject _content;
    /// <summary>
    /// This flag is static, so all instances share it; OnEnable sets it, OnDisable clears it, and
    /// Update reads it before reacting to Escape.
    /// </summary>
    public static bool Shown = false;

    private int current;

    void Start ()
	{
        // The list's first child serves as a template: it is filled for level 0 and then cloned
        // under the list for the next level, so n levels yield n buttons.
        Transform temp = _levelsList.GetChild(0);
	    int currentIndex = 0;
        for (int i = 0; i < SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder.Count; i++)
        {
            temp.gameObject.name = "Level_" + i;
            var level = SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[i];
            temp.GetComponent<Button>().interactable = SceneSingleton<StorylineManager>.Instance.GetLevelResult(level).UnlockProcessed;
            var txt = temp.GetComponent<Text>();
            // Level ids map to displayed numbers in three bands: ids up to 45 show as they are,
            // ids 46 to 60 use the bonus label counted from 1 (id 50 shows 5), and higher ids
            // subtract 15 (id 61 shows 46).
            if (level.LevelId <= 45)
                txt.text = SceneSingleton<LocalizationManager>.Instance.GetRawString("lvl_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", level.LevelId.ToString());
            else if (level.LevelId > 45 && level.LevelId <= 60)
                txt.text = SceneSingleton<LocalizationManager>.Instance.GetRawString("lvl_bonus_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", (level.LevelId - 45).ToString());
            else
                txt.text = SceneSingleton<LocalizationManager>.Instance.GetRawString("lvl_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", (level.LevelId - 15).ToString());
            // A per-iteration copy keeps each listener bound to its own one-based position rather
            // than to the loop variable.
            var _i = i + 1;
            temp.GetComponent<Button>().onClick.AddListener(() => { SelectLevel(_i); });
            if (i < SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder.Count - 1)
            {
                temp = Instantiate(temp);
                temp.transform.SetParent(_levelsList, false);
            }
            // If no entry equals the current level, currentIndex stays 0 and the first level is
            // selected.
            if (SceneSingleton<StorylineManager>.Instance.GetCurrentLevel() == level)
            {
                currentIndex = i;
            }
        }
        SelectLevel(currentIndex + 1);
    }

    void OnEnable()
    {
        Shown = true;
        // Hides every child of the level object; OnDisable turns all of them back on, whatever
        // their state was before.
        if (Level.Instance != null)
        {
            for (int i = 0; i < Level.Instance.transform.childCount; i++)
            {
                Level.Instance.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        Shown = false;

        if (Level.Instance != null)
        {
            for (int i = 0; i < Level.Instance.transform.childCount; i++)
            {
                Level.Instance.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        if (Shown && Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.active = false;
        }
    }

    public void SelectLevel(int levelNum)
    {
        var LocMng = SceneSingleton<LocalizationManager>.Instance;
        // levelNum is a one-based position in LevelsOrder, so levelNum 1 reads the first entry.
        if (SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId <= 45)
            _levelsNum.text = LocMng.GetRawString("lvl_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId.ToString());
        else if (SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId > 45 && SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId <= 60)
            _levelsNum.text = LocMng.GetRawString("lvl_bonus_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", (SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId - 45).ToString());
        else
            _levelsNum.text = LocMng.GetRawString("lvl_tooltip").Replace("%CURRENT_LEVEL_NUMBER%", (SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId - 15).ToString());
        _levelsName.text = LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName);
        // The screenshot is picked by level id, not by list position: id 50 uses the fiftieth
        // sprite.
        _screenshot.sprite = _screenshotsList[SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelId - 1];
        // The walkthrough keys come from the list position padded to two digits, so position 7
        // gives lvl07 and keys such as lvl07_resources.
        var id = string.Format("lvl{0:00}", levelNum);
        var txt = "<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_goals") + "</color>";
        // Goal keys are made by replacing name in the level's name key with task01, task02 and
        // task03; the second and third goals are appended, comma-separated, only when their text
        // is non-empty.
        txt += LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName.Replace("name", "task01"));
        if (string.IsNullOrEmpty(LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName.Replace("name", "task02"))) == false)
            txt += ", " + LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName.Replace("name", "task02"));
        if (string.IsNullOrEmpty(LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName.Replace("name", "task03"))) == false)
            txt += ", " + LocMng.GetRawString(SceneSingleton<StorylineManager>.Instance._LevelsCollection.LevelsOrder[levelNum - 1].LevelName.Replace("name", "task03"));

        txt += "\n\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_resources") + "</color>";
        txt += LocMng.GetRawString(id + "_resources") + "\n";
        
        if (!string.IsNullOrEmpty(LocMng.GetRawString(id + "_new")))
        {
            txt += "\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_new") + "</color>";
            txt += LocMng.GetRawString(id + "_new");
        }
        // The advice string is split on the literal backslash-n sequence, and its first three
        // parts fill the advice, tricks and notes sections in that order.
        var advice_tips_notes = LocMng.GetRawString(id + "_advice").Split(new string[] { "\\n" }, System.StringSplitOptions.None);
        txt += "\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_advice") + "</color>";
        txt += advice_tips_notes[0] + "\n";
        txt += "\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_tricks") + "</color>";
        txt += advice_tips_notes[1] + "\n";
        txt += "\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_notes") + "</color>";
        txt += advice_tips_notes[2] + "\n";
        txt += "\n<color='0xffffff'>" + LocalizationManager.Instance.GetRawString("txt_walkthrough_walk") + "</color>\n";
        // Literal backslash-n sequences in the hints become blank lines between the steps.
        txt += LocMng.GetRawString(id + "_hints").Replace("\\n", "\n\n");

        // Resource placeholders are swapped for localized names only after the whole text is
        // assembled, so they work in every section.
        txt = txt.Replace("%food%", LocMng.GetRawString("tooltip_resource_food"));
        txt = txt.Replace("%gold%", LocMng.GetRawString("tooltip_resource_gold"));
        txt = txt.Replace("%wood%", LocMng.GetRawString("tooltip_resource_wood"));
        txt = txt.Replace("%stone%", LocMng.GetRawString("tooltip_resource_rocks"));
        txt = txt.Replace("%mana%", LocMng.GetRawString("tooltip_resource_mana"));
        txt = txt.Replace("%oil%", LocMng.GetRawString("tooltip_resource_coconaut_oil"));
        txt = txt.Replace("%metal%", LocMng.GetRawString("tooltip_resource_metal"));
        // Each opening and closing parenthesis gets the white color tag, so every bracketed span
        // is coloured like the headings.
        txt = txt.Replace("(", "<color='0xffffff'>(");
        txt = txt.Replace(")", ")</color>");
        // Any literal backslash-n left over from the other sections becomes a real line break.
        txt = txt.Replace("\\n", "\n");
        _walkthru.text = txt;
        // Resets the scrollbar so each newly selected guide starts from the same scroll position.
        _guidescroll.value = 1.0f;
    }
}
