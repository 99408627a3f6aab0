/*
 * These tests drive the map scenes through a Game harness that is built from a scene name or a
 * scene file, runs text commands with Do and reads objects by path with Get and Active. Progress
 * is made without playing any level: Complete picks a level by its position in the storyline's
 * level order and then completes the current level, so the selection must come first. Reopen
 * switches back to the Map scene so the checks that follow see the profile changes made before it.
 * Assertions read the live profile and, through Saved or raw text checks, the profiles file on
 * disk.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// These are properties, so each read fetches the singleton and the current profile again
    /// instead of holding one across scene switches.
    /// </summary>
    private static StorylineManager Storyline => SceneSingleton<StorylineManager>.Instance;

    private static PlayerProfile Profile => ProfileManager.GetCurrentProfile();

    // As the level's end does: the level chosen on the map is the current one.
    private static void Complete(int index, bool gold, int scores = 10000)
    {
        // The index is a position in LevelsOrder, not a shown number: index 44 is the 45th entry,
        // and index 60 is the level the map labels "Level 46".
        Storyline.SelectLevel(Storyline._LevelsCollection.LevelsOrder[index]);
        Storyline.CompleteCurrentLevel(gold, scores);
    }

    /// <summary>
    /// Completes indices 0 to count-1 in order, so CompleteFirst(45) finishes through index 44; a
    /// count of 0 does nothing.
    /// </summary>
    private static void CompleteFirst(int count, bool gold = false)
    {
        for (int i = 0; i < count; i++)
        {
            Complete(i, gold);
        }
    }

    private static void Reopen(Game game)
    {
        // The one-second wait gives the map time to set up again before the caller checks it.
        SceneSingleton<SceneSwitcher>.Instance.SwitchTo("Map");
        game.Do("wait 1");
    }

    /// <summary>
    /// Done reads the in-memory profile, while Saved reads the same flag from the first profile in
    /// the profiles file, so together they show whether a result was written out.
    /// </summary>
    private static bool Done(string achievement) => Profile.GetAchievementResult(achievement).Complete;

    /// <summary>
    /// GetProperty throws KeyNotFoundException when any step of this path is absent, so a missing
    /// achievement fails the test instead of returning false.
    /// </summary>
    private static bool Saved(string achievement) => JsonDocument.Parse(File.ReadAllText(Game.ProfilesFile)).RootElement
        .GetProperty("Profiles")[0].GetProperty("AchievementResults").GetProperty(achievement).GetProperty("Complete").GetBoolean();

    [Fact]
    public void TheMapOpensOnTheCurrentLevelAndASecondClickPlaysIt()
    {
        // The map is copied into a fresh temporary folder, and a Level02 scene with an empty
        // object list is written beside it, so pressing Play on level 2 has a scene to load.
        string scenes = Directory.CreateTempSubdirectory("scenes").FullName;
        File.Copy(Path.Combine(Game.Root, "example", "Scenes", "Map.json"), Path.Combine(scenes, "Map.json"));
        File.WriteAllText(Path.Combine(scenes, "Level02.json"), "{ \"objects\": [] }");
        using var game = new Game(Path.Combine(scenes, "Map.json"));
        game.Do("wait 4");
        // With nothing completed, the flag sits on level 1 at (-900, -600), and only level 1's
        // ball is clickable.
        Assert.Equal(new Vector2(-900, -600), game.Get<RectTransform>("Map/Levels/Flag").anchoredPosition);
        Assert.True(game.Get<Button>("Map/Levels/Level01/Ball").interactable);
        Assert.False(game.Get<Button>("Map/Levels/Level02/Ball").interactable);
        // The background follows the scroll view: the first level sits at its left edge.
        Assert.Equal(-5.12f, Host.Find("MapBackground").transform.position.x, 3);
        game.Do("type Map 1 0");
        // After the command the background's x goes from -5.12 to 5.12, a shift of 10.24, checked
        // to three decimal places.
        Assert.Equal(5.12f, Host.Find("MapBackground").transform.position.x, 3);

        Complete(0, false);
        Reopen(game);
        // Completing index 0 moves the flag to level 2 at (-700, -560). Clicking ball 1 moves the
        // flag back and makes index 0 current again.
        Assert.Equal(new Vector2(-700, -560), game.Get<RectTransform>("Map/Levels/Flag").anchoredPosition);
        Assert.Equal("FinishedBall", game.Get<Image>("Map/Levels/Level01/Ball").sprite.name);
        game.Do("click Map/Levels/Level01/Ball", "wait 0.5");
        Assert.Equal(new Vector2(-900, -600), game.Get<RectTransform>("Map/Levels/Flag").anchoredPosition);
        Assert.Equal(0, Profile.GetCurrentLevel());

        // Level 2 is selected before Play is pressed, so the Level02 scene written above is the
        // one that loads.
        game.Do("click Map/Levels/Level02/Ball", "click Map/PlayButton", "wait 1");

        Assert.Equal("Level02", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoveringALevelShowsItsNumberAndNameAndKeepsTheSelection()
    {
        using var game = new Game("Map");
        game.Do("hover Map/Levels/Level03/Ball");
        Assert.Equal(("Level 3", "Level 3"), (game.Get<Text>("Map/Tooltip/Header").text, game.Get<Text>("Map/Tooltip/Info").text));
        // Hovering must not change the selection, so the current level stays at index 0.
        Assert.Equal(0, Profile.GetCurrentLevel());
        game.Do("wait 0.1", "leave Map/Levels/Level03/Ball");
        // After the pointer leaves the ball, the tooltip object is inactive.
        Assert.False(game.Active("Map/Tooltip"));
    }

    [Fact]
    public void CompletingALevelKeepsTheBestResultAndUnlocksTheNextMainLevel()
    {
        using var game = new Game("Map");
        // A gold run at 12000 followed by a plain run at 11000 leaves the stored result at gold
        // and 12000. The level counts once in the total, giving 12000, and adding index 60 at 3000
        // gives 15000.
        Complete(44, true, 12000);
        Complete(44, false, 11000);

        LevelResult result = Profile.GetLevelResults()[44];
        Assert.Equal((true, 12000), (result.GoldTime, result.Scores));
        Assert.Equal(12000, Storyline.GetTotalScores());
        // Finishing index 44 unlocks index 60 ("Level61"), the next main level, and leaves index
        // 45, the first bonus level, locked.
        Assert.Equal("Level61", Storyline.NewUnlockedLevel.name);
        Assert.True(Profile.GetLevelResults()[60].Unlocked);
        Assert.False(Profile.GetLevelResults()[45].Unlocked);
        Complete(60, false, 3000);
        Assert.Equal(15000, Storyline.GetTotalScores());
        Assert.Contains("\"Scores\": 3000", File.ReadAllText(Game.ProfilesFile));
    }

    [Fact]
    public void BonusLevelsUnlockAfterThreeGoldLevelsInARow()
    {
        using var game = new Game("Map");
        Complete(41, true);
        // The plain run at index 42 breaks the gold streak, so three gold levels that are not in a
        // row unlock nothing.
        Complete(42, false);
        Complete(43, true);
        Complete(44, true);
        Assert.False(Profile.GetLevelResults()[45].Unlocked);

        // Redoing 42 with gold makes 41 to 44 a gold run, which unlocks index 45 and every bonus
        // entry through index 59.
        Complete(42, true);

        Assert.True(Profile.GetLevelResults()[45].Unlocked);
        Assert.True(Profile.GetLevelResults()[59].Unlocked);
    }

    [Fact]
    public void TheBonusBallShowsOncePassedAndTellsItsStoryOnAClick()
    {
        using var game = new Game("Map");
        for (int i = 0; i < 44; i++)
        {
            // The condition i > 40 gives gold on indices 41, 42 and 43, three in a row, yet
            // Bonus01 stays hidden until index 44 is also passed.
            Complete(i, i > 40);
        }
        Reopen(game);
        Assert.False(game.Active("Map/Levels/Bonus01"));

        Complete(44, true);
        Reopen(game);
        game.Do("click Map/Levels/Bonus01/Ball");

        // Clicking the bonus ball selects index 45 and opens its story dialog, Dialog46.
        Assert.Equal(45, Profile.GetCurrentLevel());
        Assert.True(game.Active("MapDialogs/Dialog46/Container"));
    }

    [Fact]
    public void ALaterBonusBallShowsOnceALevelAfterItIsUnlocked()
    {
        // The map's bonus ball placed at bonus level 6 (level 51), behind three levels after level 45.
        string scenes = Directory.CreateTempSubdirectory("scenes").FullName;
        File.WriteAllText(Path.Combine(scenes, "Map.json"), File.ReadAllText(Path.Combine(Game.Root, "example", "Scenes", "Map.json"))
            .Replace("@Storyline/Level46", "@Storyline/Level51"));
        using var game = new Game(Path.Combine(scenes, "Map.json"));
        // Indices 0 to 44 are completed without gold, and then 60 and 61, two levels past the main
        // unlock. The ball is shown, but its button is not clickable.
        CompleteFirst(45);
        Complete(60, false);
        Complete(61, false);
        Reopen(game);

        Assert.True(game.Active("Map/Levels/Bonus01"));
        Assert.False(game.Get<Button>("Map/Levels/Bonus01/Ball").interactable);
    }

    [Theory]
    [InlineData(11, "Achievement1")]
    [InlineData(26, "Achievement2")]
    [InlineData(41, "Achievement3")]
    [InlineData(59, "Achievement4")]
    [InlineData(65, "Achievement63")]
    [InlineData(79, "Achievement62")]
    public void ChapterAchievementsComeWithTheirLevelsFirstCompletion(int index, string achievement)
    {
        using var game = new Game("Map");
        // The previous index is completed first, for example index 10 before index 11.
        Complete(index - 1, false);
        Assert.False(Done(achievement));
        // The flag is cleared so the assertion below proves that this completion set it again.
        Profile.NewInAchievements = false;

        Complete(index, false, 5000);

        Assert.True(Done(achievement) && Profile.NewInAchievements);
        Assert.False(Done("Achievement67"));
        // Achievement67 comes only with a second completion of the same level, here at 6000 after
        // 5000.
        Complete(index, false, 6000);
        Assert.True(Done("Achievement67"));
        Assert.True(Saved(achievement) && Saved("Achievement67"));
    }

    [Fact]
    public void GoldBonusAndAllLevelsAchievementsNeedEveryLevel()
    {
        using var game = new Game("Map");
        // Gold on indices 0 to 58 grants Achievement10 but not Achievement9. Achievement9 waits
        // for index 59, the last bonus level, even without gold.
        CompleteFirst(59, true);
        Assert.False(Done("Achievement9"));
        Assert.True(Done("Achievement10"));
        Complete(59, false);
        Assert.True(Done("Achievement9"));
        for (int i = 60; i < 79; i++)
        {
            Complete(i, false);
        }
        Assert.False(Done("Achievement8"));
        // Achievement8 needs index 79, the last of the 80 entries.
        Complete(79, false);
        Assert.True(Done("Achievement8"));
    }

    [Fact]
    public void ProgressFiresOnceAndTheNewLevelsDialogTypesItsText()
    {
        using var game = new Game("Map");
        // Three clicks, each followed by 1.1 seconds, step through the opening comic. The dialogs
        // manager then waits, and Dialog01 appears a second later.
        game.Do("click Comics/Picture", "wait 1.1", "click Comics/Picture", "wait 1.1", "click Comics/Picture", "wait 1.1");
        Assert.True(Map.Instance.DialogsManager.waitAppear);
        game.Do("wait 1");
        Assert.True(game.Active("MapDialogs/Dialog01/Container"));
        Complete(0, true);
        Reopen(game);

        // Polls every 0.1 seconds, at most 30 times and so about 3 seconds, for Dialog02 to
        // appear.
        for (int i = 0; i < 30 && !game.Active("MapDialogs/Dialog02/Container"); i++)
        {
            game.Do("wait 0.1");
        }
        Text text = game.Get<Text>("MapDialogs/Dialog02/Container/TextArea/Text");
        // The text is typed out gradually: early on it is under 10 characters and a prefix of
        // "Well done!". After 5 more seconds it is complete, and the hero has stopped speaking.
        Assert.True(text.text.Length < 10 && "Well done!".StartsWith(text.text));
        game.Do("wait 5");
        Assert.Equal("Well done! The road to the next bay is open now.", text.text);
        Assert.False(game.Get<Animator>("MapDialogs/Dialog02/Container/Hero").GetBool(AnimatorStringsHashesCache.GetStringHash("Speaking")));
        // Both processed flags are set, which is why reopening the map below does not show the
        // dialog again.
        Assert.True(Profile.GetLevelResults()[0].CompleteProcessed && Profile.GetLevelResults()[1].UnlockProcessed);
        game.Do("mouse 0 0 click", "wait 0.1");
        Assert.False(game.Active("MapDialogs/Dialog02/Container"));

        Reopen(game);
        game.Do("wait 2");
        Assert.False(game.Active("MapDialogs/Dialog02/Container"));
    }

    [Fact]
    public void TheLastComicAdvancesOnClickAndReturnsToTheMainMenu()
    {
        using var game = new Game("Map");
        // Finishing through index 44 leads the map to the end comic. Two clicks advance it and
        // then return to the Main scene, which shows the CELevelsMessage.
        CompleteFirst(45);
        Reopen(game);
        Assert.Equal("ComicEnd1", game.Get<Image>("Comics/Picture").sprite.name);

        game.Do("click Comics/Picture", "wait 1.1");
        Assert.Equal("But far to the east, new lands were waiting...", game.Get<Text>("Comics/Text").text);
        game.Do("click Comics/Picture", "wait 1.1", "wait 1");

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(game.Active("MainMenu/CELevelsMessage"));
    }

    [Fact]
    public void TheBonusLevelsButtonWaitsForLevel45()
    {
        using var game = new Game("Map");
        // Up to index 43 the bonus button only opens the unavailable window. After index 44 it
        // loads BonusMap, where the ball of index 60 is labelled "Level 46".
        CompleteFirst(44);
        game.Do("click Map/BonusLevelsButton");
        Assert.True(game.Active("Map/UnavailableWindow"));
        game.Do("click Map/UnavailableWindow/OkButton");

        Complete(44, false);
        game.Do("click Map/BonusLevelsButton", "wait 1");

        Assert.Equal("BonusMap", SceneManager.GetActiveScene().name);
        game.Do("hover Map/Levels/Level61/Ball");
        Assert.Equal("Level 46", game.Get<Text>("Map/Tooltip/Header").text);
        game.Do("click Map/BackButton", "wait 1");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewBadgesShowWhileTheProfileHasNews()
    {
        using var game = new Game("Main");
        Profile.NewInAchievements = true;
        Profile.NewInBackpack = true;
        Reopen(game);
        // The map shows both badges, then clears NewInAchievements and saves it. NewInBackpack is
        // left set, and its badge follows the flag within 0.1 seconds.
        Assert.True(game.Active("Map/BackpackButton/New") && game.Active("Map/AchievementsButton/New"));
        Assert.False(Profile.NewInAchievements);
        Assert.Contains("\"NewInAchievements\": false", File.ReadAllText(Game.ProfilesFile));

        Profile.NewInBackpack = false;
        game.Do("wait 0.1");
        Assert.False(game.Active("Map/BackpackButton/New"));
        Profile.NewInBackpack = true;
        game.Do("wait 0.1");
        Assert.True(game.Active("Map/BackpackButton/New"));
    }

    [Fact]
    public void TheStrategyGuideShowsTheUnlockedLevelsWalkthrough()
    {
        using var game = new Game("Map");
        Complete(0, false);
        Reopen(game);
        game.Do("click Map/StrategyButton", "wait 0.1");

        // There is one button per LevelsOrder entry, named Level_ plus its index. With only index
        // 0 done, index 2 stays locked.
        Assert.Equal(80, game.Get<RectTransform>("Map/Strategy/Levels").childCount);
        Assert.Equal("Bonus level 1", game.Get<Text>("Map/Strategy/Levels/Level_45").text);
        Assert.Equal("Level 46", game.Get<Text>("Map/Strategy/Levels/Level_60").text);
        Assert.False(game.Get<Button>("Map/Strategy/Levels/Level_2").interactable);
        game.Do("click Map/Strategy/Levels/Level_1");
        Assert.Equal("Level 2", game.Get<Text>("Map/Strategy/Number").text);
        Assert.Equal("Screenshot02", game.Get<Image>("Map/Strategy/Screenshot").sprite.name);
        Assert.Contains("Gather 15 Wood", game.Get<Text>("Map/Strategy/Walkthrough").text);
        Assert.False(game.Active("Map/HeroIcon"));

        // Escape closes the guide and brings back the hero icon, which was hidden while the guide
        // was open.
        game.Do("key Escape", "wait 0.1");

        Assert.False(game.Active("Map/Strategy"));
        Assert.True(game.Active("Map/HeroIcon"));
    }

    [Fact]
    public void TheStrategyGuideOpensOnTheLevelUnlockedAfterTheLastLevelScene()
    {
        using var game = new Game("Map");
        CompleteFirst(3);
        Reopen(game);
        game.Do("click Map/StrategyButton", "wait 0.1");
        // After three levels the guide opens on index 3, the level that those completions
        // unlocked.
        Assert.Equal("Level 4", game.Get<Text>("Map/Strategy/Number").text);
        Assert.Contains("Gather the wood until the goal is met.", game.Get<Text>("Map/Strategy/Walkthrough").text);
    }

    [Fact]
    public void TheStrategyGuideHasAWalkthroughForEachLevelTheMapsCanUnlock()
    {
        using var game = new Game("Map");
        CompleteFirst(45, true);
        Complete(60, false);
        // Copies Unlocked into UnlockProcessed for every result, so reopening the map has no
        // unlock left to process.
        Profile.GetLevelResults().ForEach(r => r.UnlockProcessed = r.Unlocked);
        Reopen(game);
        game.Do("click Map/StrategyButton", "wait 0.1");
        // These entries cover the end of the main map, the first and last bonus levels and the
        // second map's levels. Level_61 is unlocked by completing index 60. Number and Name show
        // the same label for each of them.
        foreach (var (button, number, goal) in new[] { ("Level_44", "Level 45", "Gather 60 Stone"), ("Level_45", "Bonus level 1", "Gather 30 Gold"),
            ("Level_59", "Bonus level 15", "Gather 90 Gold"), ("Level_60", "Level 46", "Gather 50 Wood"), ("Level_61", "Level 47", "Gather 40 Food") })
        {
            game.Do("click Map/Strategy/Levels/" + button);
            Assert.Equal((number, number), (game.Get<Text>("Map/Strategy/Number").text, game.Get<Text>("Map/Strategy/Name").text));
            Assert.Contains(goal, game.Get<Text>("Map/Strategy/Walkthrough").text);
        }
    }
}
