/*
 * Keeps storyline progress for the current profile. Init loads the level collection and
 * achievements from Resources and binds _LevelResults, which the profile stores in LevelsOrder
 * order. CompleteCurrentLevel records the best score and gold time, grants achievements and
 * unlocks levels, then saves. It leaves the next level in NewUnlockedLevel for Map to select on
 * its next enable. The remaining methods convert between levels and indices and derive display
 * numbers.
 */
#pragma warning disable 0649

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-level progress; a Scores value of 0 is treated here as not yet passed.
/// </summary>
[Serializable]
public class LevelResult
{
  public bool GoldTime;
  public int Scores;
  public bool Unlocked;

  public bool UnlockProcessed;
  public bool CompleteProcessed;



  public LevelResult()
  {
    Scores = 0;
    GoldTime = false;
  }
}

public class StorylineManager : ApplicationSingleton<StorylineManager>
{
  /// <summary>
  /// Set by CompleteCurrentLevel; Map.OnEnable selects it once and then resets it to null.
  /// </summary>
  public StorylineLevel NewUnlockedLevel;

  public StorylineLevelsCollection _LevelsCollection;
  
  /// <summary>
  /// Entry i holds the result for LevelsOrder[i].
  /// </summary>
  private List<LevelResult> _LevelResults;

  private Achievement betterResultAchievement;
  private Achievement chapter1;
  private Achievement chapter2;
  private Achievement chapter3;
  private Achievement chapter4;
  private Achievement allLevels;
  private Achievement allBonusAchievement;
  private Achievement allGoldAchievement;
  private Achievement nightGuardAchievement;
  private Achievement demonAchievement;

  protected override void Init()
  {
    _LevelsCollection = Resources.Load<StorylineLevelsCollection>("Storyline");

    betterResultAchievement = Resources.Load<Achievement>("Achievement67");
    chapter1 = Resources.Load<Achievement>("Achievement1");
    chapter2 = Resources.Load<Achievement>("Achievement2");
    chapter3 = Resources.Load<Achievement>("Achievement3");
    chapter4 = Resources.Load<Achievement>("Achievement4");
    allLevels = Resources.Load<Achievement>("Achievement8");
    demonAchievement = Resources.Load<Achievement>("Achievement62");
    nightGuardAchievement = Resources.Load<Achievement>("Achievement63");
    allBonusAchievement = Resources.Load<Achievement>("Achievement9");
    allGoldAchievement = Resources.Load<Achievement>("Achievement10");

    LoadLevels();
  }

  /// <summary>
  /// A profile with no results gets one result per level, with the first unlocked, and is saved at
  /// once.
  /// </summary>
  public void LoadLevels()
  {
    _LevelResults = ProfileManager.GetCurrentProfile().GetLevelResults();

    if (_LevelResults == null)
    {
      ProfileManager.GetCurrentProfile().InitLevelResults(_LevelsCollection.LevelsOrder.Count);
      _LevelResults = ProfileManager.GetCurrentProfile().GetLevelResults();
      _LevelResults[0].Unlocked = true;
      SceneSingleton<ProfileManager>.Instance.Save();
    }
  }

  public void CompleteCurrentLevel(bool goldTime, int scores)
  {
    var currentLevel = ProfileManager.GetCurrentProfile().GetCurrentLevel();

    var levelResult = _LevelResults[currentLevel];
    // Gold time is sticky, so a later run without gold never clears it.
    levelResult.GoldTime = goldTime || levelResult.GoldTime;
    // Achievements here are checked only when the new score beats the stored one; an equal or
    // lower score changes nothing.
    if (levelResult.Scores < scores)
    {
      // A prior non-zero score means this run is an improvement, which completes the better-result
      // achievement the first time.
      if(levelResult.Scores > 0)
      {
        var betterResult = ProfileManager.GetCurrentProfile().GetAchievementResult(betterResultAchievement.name);
        if (!betterResult.Complete)
        {
          betterResult.Complete = true;
          ProfileManager.GetCurrentProfile().NewInAchievements = true;
          if (AchievementsPopup.Instance != null)
          {
            AchievementsPopup.Instance.Show(betterResultAchievement);
          }
        }
      }
      else
      {
        Achievement currentAchievement = null;
        Profile.AchievementResult currentAchievementResult = null;
        // A first pass of certain indices completes an achievement: 11, 26, 41 and 59 map to
        // chapter1–chapter4, 65 to nightGuardAchievement and 79 to demonAchievement. Other indices
        // grant nothing.
        if (currentLevel == 11)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(chapter1.name);
          currentAchievement = chapter1;
        }
        else if (currentLevel == 26)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(chapter2.name);
          currentAchievement = chapter2;
        }
        else if (currentLevel == 41)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(chapter3.name);
          currentAchievement = chapter3;
        }
        else if (currentLevel == 59)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(chapter4.name);
          currentAchievement = chapter4;
        }
        else if (currentLevel == 79)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(demonAchievement.name);
          currentAchievement = demonAchievement;
        }
        else if (currentLevel == 65)
        {
          currentAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(nightGuardAchievement.name);
          currentAchievement = nightGuardAchievement;
        }

        // An achievement that is already complete is not flagged or shown again, and the popup is
        // skipped when no AchievementsPopup instance exists.
        if (currentAchievementResult != null && !currentAchievementResult.Complete)
        {
          currentAchievementResult.Complete = true;
          ProfileManager.GetCurrentProfile().NewInAchievements = true;
          if (AchievementsPopup.Instance != null)
          {
            AchievementsPopup.Instance.Show(currentAchievement);
          }
        }
      }
      levelResult.Scores = scores;
    }

    #region CheckSuperResults

    // Runs after the score update, so the level just finished counts. It reads the first 80
    // LevelsOrder entries. The gold and bonus checks cover only the first 60, gold looking at
    // regular levels and bonus at bonus levels.
    bool allLevelsPassed = true;
    bool allGoldResults = true;
    bool allBonusResults = true;

    for (int i = 0; i < 80; i++)
    {
      var level = GetLevelResult(_LevelsCollection.LevelsOrder[i]);

      if (i < 60)
      {
        if (!_LevelsCollection.LevelsOrder[i].BonusLevel)
        {
          if (!level.GoldTime)
          {
            allGoldResults = false;
          }
        }
        else
        {
          if (level.Scores == 0)
          {
            allBonusResults = false;
          }
        }
      }

      if (level.Scores == 0)
      {
        allLevelsPassed = false;
      }
    }
    if (allGoldResults)
    {
      var achievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(allGoldAchievement.name);
      if (!achievementResult.Complete)
      {
        achievementResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null)
        {
          AchievementsPopup.Instance.Show(allGoldAchievement);
        }
      }
    }

    if (allBonusResults)
    {
      var achievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(allBonusAchievement.name);
      if (!achievementResult.Complete)
      {
        achievementResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null)
        {
          AchievementsPopup.Instance.Show(allBonusAchievement);
        }
      }
    }

    if (allLevelsPassed)
    {
      var achievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(allLevels.name);
      if (!achievementResult.Complete)
      {
        achievementResult.Complete = true;
        ProfileManager.GetCurrentProfile().NewInAchievements = true;
        if (AchievementsPopup.Instance != null)
        {
          AchievementsPopup.Instance.Show(allLevels);
        }
      }
    }
    #endregion

    // Finishing a regular level unlocks the next regular level after it, skipping bonus levels;
    // e.g. index 5 with 6 bonus and 7 regular unlocks 7. This also runs on replays, and it does
    // nothing after the last regular level.
    if (!_LevelsCollection.LevelsOrder[currentLevel].BonusLevel)
    {
      var levelUnlocked = false;
      currentLevel++;
      for (; currentLevel < _LevelResults.Count && !levelUnlocked; currentLevel++)
      {
        if (!_LevelsCollection.LevelsOrder[currentLevel].BonusLevel)
        {
          levelUnlocked = true;
          NewUnlockedLevel = _LevelsCollection.LevelsOrder[currentLevel];
          _LevelResults[currentLevel].Unlocked = true;
        }
      }
    }

    // Bonus unlocks are recomputed before the single save, so score, achievements and unlocks are
    // written together.
    CheckBonuses();
    SceneSingleton<ProfileManager>.Instance.Save();
  }

  /// <summary>
  /// Unlocks a bonus level when the run of consecutive gold regular levels before it is at least
  /// three. A regular level without gold resets the run, but bonus levels do not, so G G G B B
  /// unlocks both. Nothing is relocked here, and nothing is saved.
  /// </summary>
  public void CheckBonuses()
  {
    var goldResults = 0;
    for (var i = 0; i < _LevelsCollection.LevelsOrder.Count; i++)
    {
      var levelResult = GetLevelResult(_LevelsCollection.LevelsOrder[i]);
      if (!_LevelsCollection.LevelsOrder[i].BonusLevel)
      {
        if (levelResult.GoldTime)
        {
          goldResults++;
        }
        else
        {
          goldResults = 0;
        }
      }
      else
      {
        if (goldResults >= 3)
        {
          if (!levelResult.Unlocked)
          {
            levelResult.Unlocked = true;
          }
        }
      }
    }
  }

  public void SelectLevel(StorylineLevel selectedLevel)
  {
    // Stores the level's LevelsOrder position as the profile's current index, then saves.
    ProfileManager.GetCurrentProfile().SetCurrentLevel(_LevelsCollection.LevelsOrder.IndexOf(selectedLevel));
    SceneSingleton<ProfileManager>.Instance.Save();
  }

  public LevelResult GetLevelResult(StorylineLevel level)
  {
    return _LevelResults[_LevelsCollection.LevelsOrder.IndexOf(level)];
  }

  public StorylineLevel GetCurrentLevel()
  {
    return _LevelsCollection.LevelsOrder[ProfileManager.GetCurrentProfile().GetCurrentLevel()];
  }

  /// <summary>
  /// Takes the index of the last unlocked level (0 if none) and checks that it lies after the given
  /// level; e.g. last unlocked 10 gives true for 7 and false for 10.
  /// </summary>
  public bool IsMaxLevelHigherThan(StorylineLevel level)
  {
    var maxLevel = 0;
    for(var i = 0; i < _LevelsCollection.LevelsOrder.Count; i++)
    {
      if(GetLevelResult(_LevelsCollection.LevelsOrder[i]).Unlocked)
      {
        maxLevel = i;
      }
    }

    return maxLevel > _LevelsCollection.LevelsOrder.IndexOf(level);
  }

  public int GetTotalScores()
  {
    var totalScores = 0;

    foreach(var levelResult in _LevelResults)
    {
      totalScores += levelResult.Scores;
    }

    return totalScores;
  }

  public int GetCurrentLevelNumber()
  {
    return GetLevelNumber(ProfileManager.GetCurrentProfile().GetCurrentLevel());
  }

  /// <summary>
  /// Counts from 1, adding each earlier entry whose BonusLevel matches. With the order regular,
  /// regular, bonus, regular, index 3 gives 3 and index 2 gives 1.
  /// </summary>
  public int GetLevelNumber(int currentLevel)
  {
    var levelNumber = 1;

    for (int i = 0; i < currentLevel; i++)
    {
      if (_LevelsCollection.LevelsOrder[i].BonusLevel == _LevelsCollection.LevelsOrder[currentLevel].BonusLevel)
      {
        levelNumber++;
      }
    }

    return levelNumber;
  }

  /// <summary>
  /// Counts unlocked regular levels and leaves bonus levels out.
  /// </summary>
  public int GetMaxAvailableLevelNumber()
  {
    var levelNumber = 0;

    for (int i = 0; i < _LevelsCollection.LevelsOrder.Count; i++)
    {
      if (!_LevelsCollection.LevelsOrder[i].BonusLevel && GetLevelResult(_LevelsCollection.LevelsOrder[i]).Unlocked)
      {
        levelNumber++;
      }
    }

    return levelNumber;
  }
}
