/*
 * Plays Level01 to check a task's round from the menu to the worker, the drops and the goal, along
 * with the clock, scoring, achievements, drop rules, tooltips, the cloud and the camera. Most
 * tests start from Chop, which orders the tree's task and waits. RaiseGoal lifts the goal to 10
 * Wood so that a second chop can run before the level completes. Hud, Drops and MenuItems read the
 * resource panel, the enabled drops and the menu items back. Tests that change drop production
 * swap the tree's StateProducingDrops list and set DropToProduce's private DropCount by
 * reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level01: a worker at the road's start (0,0), a tree at (6,1) whose task "Chop" costs the worker and 2 Food
// (of 2) and gives 3 + 2 Wood; the goal is 5 Wood. Its drops fall at (5.5,0) and (6.5,0).
public class LevelTests
{
    /// <summary>
    /// Adding "#2" to this path addresses the second menu item.
    /// </summary>
    private const string Menu = "LevelUI(Clone)/ContextMenu/ContextMenuItem(Clone)";

    private static Game Chop(float wait)
    {
        var game = new Game("Level01");
        // Waits 1 s for the level, clicks the tree at (6,1), takes its first menu item, and then
        // runs the given wait counted from the order.
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait " + wait);
        return game;
    }

    // A goal of 10 Wood, so that the tree can be chopped twice before the level ends.
    private static void RaiseGoal() => ((ResourceCountTrigger)Host.Find("Level").GetComponent<LevelGoal>().Triggers[0]).NeededTotalCount = 10;

    private static string State(string path) => Host.Find(path).GetComponent<LevelObject>().CurrentStateName;

    private static Dictionary<string, string> Hud(string panel = "MainResourcePanel")
    {
        // Maps each indicator's icon sprite name to its count text; the same icon appearing twice
        // would make ToDictionary throw.
        return Host.Find("LevelUI(Clone)/" + panel).GetComponentsInChildren<ResourceIndicator>()
            .ToDictionary(i => i.GetComponentInChildren<Image>().sprite.name, i => i.GetComponentInChildren<Text>().text);
    }

    /// <summary>
    /// Only enabled drops are returned, as lying on the level.
    /// </summary>
    private static List<Drop> Drops() => Object.FindObjectsOfType<Drop>().Where(d => d.enabled).ToList();

    private static List<ContextMenuItem> MenuItems() => Host.Find("LevelUI(Clone)/ContextMenu").GetComponentsInChildren<ContextMenuItem>().ToList();

    [Fact]
    public void TheLevelOpensWithItsGoalResourcesAndWorker()
    {
        using var game = new Game("Level01");
        game.Do("wait 0.5");
        Assert.Equal("Gather wood: 0 of 5", game.Get<Text>("LevelUI(Clone)/GoalPanel/Goal1").text);
        Assert.False(game.Active("LevelUI(Clone)/GoalPanel/Goal2"));
        // The panel starts with 2 Food and 1 worker and no Wood entry, and the start text stays up
        // until the first task.
        Assert.Equal(new Dictionary<string, string> { ["FoodIcon"] = "2", ["WorkerIcon"] = "1" }, Hud());
        Assert.True(game.Active("LevelUI(Clone)/StartText"));
    }

    [Fact]
    public void TheMenuOffersTheTasksAndTheWorkerCarriesOutTheChosenOne()
    {
        using var game = new Game("Level01");
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1");
        // The tree offers two items, and only the first can be chosen.
        Assert.Equal(new[] { true, false }, MenuItems().Select(i => i.GetComponent<Button>().interactable));
        game.Do("hover " + Menu);
        // The tooltip lists the costs, 1 worker and 2 Food, then the yields, +3 and +2 Wood.
        Assert.Equal(new[] { "1", "2", "+3", "+2" }, Host.Find("LevelUI(Clone)/LevelObjectTooltip/Costs").GetComponentsInChildren<Text>().Select(t => t.text));

        game.Do("click " + Menu, "wait 0.1");
        Assert.Equal(("Waiting", "Running"), (State("Tree"), State("Worker")));
        Assert.True(game.Active("Tree/TaskMark"));
        // Once both Food are paid, the Food indicator is gone from the panel.
        Assert.Equal(new Dictionary<string, string> { ["WorkerIcon"] = "1" }, Hud());
        // The walk to (6,0) ends by 2.1 s and the work by 5.1 s, with the worker Idle again.
        // Growth ends by 7.3 s, when drops of 3 and 2 lie on the level.
        game.Do("wait 2.1");
        Assert.Equal(("Working", "Working"), (State("Tree"), State("Worker")));
        Assert.Equal(new Vector3(6, 0, 0), Host.Find("Worker").transform.position);
        game.Do("wait 3");
        Assert.Equal(("Producing", "Idle"), (State("Tree"), State("Worker")));
        game.Do("wait 2.2");
        Assert.Equal("Gathering", State("Tree"));
        Assert.Equal(new[] { 3, 2 }, Drops().Select(d => d.DropCount).OrderByDescending(c => c));
    }

    [Fact]
    public void ClickingAnObjectWaitingForItsWorkerCancelsTheTaskAndRefundsIt()
    {
        using var game = Chop(0.3f);
        // A click 0.3 s into the walk cancels the task. Both go Idle, the 2 Food come back, no
        // menu opens, and the tree is still Idle 3 s later.
        game.Do("mouse 6 1 click", "wait 0.1");
        Assert.Equal(("Idle", "Idle"), (State("Tree"), State("Worker")));
        Assert.Equal(new Dictionary<string, string> { ["FoodIcon"] = "2", ["WorkerIcon"] = "1" }, Hud());
        Assert.False(game.Active("LevelUI(Clone)/ContextMenu"));
        game.Do("wait 3");
        Assert.Equal("Idle", State("Tree"));
    }

    [Fact]
    public void TheNearestFreeWorkerTakesTheTask()
    {
        using var game = new Game("Level01");
        // The copy at (3,0) is 3 road units from the tree's spot, against 6 for Worker at the
        // start. So the copy takes the task and Worker stays Idle, while the panel counts 2
        // workers.
        GameObject far = Object.Instantiate(Host.Find("Worker"));
        far.transform.position = new Vector3(3, 0, 0);
        Host.Find("Worker").transform.position = new Vector3(0, 0, 0);
        game.Do("wait 1");
        Assert.Equal("2", Hud()["WorkerIcon"]);
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 0.1");
        Assert.Equal(("Running", "Idle"), (far.GetComponent<LevelObject>().CurrentStateName, State("Worker")));
    }

    [Fact]
    public void RoadDistancesFollowTheWaypointsAndABlockerCutsThePath()
    {
        using var game = new Game("Level01");
        game.Do("wait 0.5");
        Road road = Level.Instance.Road;
        // The tree's working point at (6,0) is 6 units along the road from (0,0).
        var tree = new WaypointParameters(new Vector3(6, 0, 0), 1);
        Assert.Equal(6f, road.GetDistance(new Vector3(0, 0, 0), tree));
        Assert.True(road.HasPathFromStart(tree, false));

        var blocker = new GameObject("Rock");
        blocker.transform.position = new Vector3(3, 0, 0);
        blocker.AddComponent<LevelObjectPathBlocker>();
        // With the blocker at (3,0) between them, the distance reads float.MaxValue, and an
        // ordered task waits with the worker Idle.
        Assert.Equal(float.MaxValue, road.GetDistance(new Vector3(0, 0, 0), tree));
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 3");
        Assert.Equal(("Waiting", "Idle"), (State("Tree"), State("Worker")));

        // The 0.1 s wait lets the destroy take effect before the distance is read again.
        Object.Destroy(blocker);
        game.Do("wait 0.1");
        Assert.Equal(6f, road.GetDistance(new Vector3(0, 0, 0), tree));
    }

    [Fact]
    public void HoveringADropCreditsItAndTheGoalCompletesTheLevel()
    {
        // Starting from Splash and switching to the level checks that ending it goes back to
        // Splash.
        using var game = new Game("Splash");
        SceneSingleton<SceneSwitcher>.Instance.SwitchTo("Level01");
        // Hovering the drop at (5.5,0) credits its 3 Wood, the goal reads 3 of 5, and no
        // statistics window is open yet.
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 8", "mouse 5.5 0", "wait 0.5");
        Assert.Equal("3", Hud()["WoodIcon"]);
        Assert.Equal("Gather wood: 3 of 5", game.Get<Text>("LevelUI(Clone)/GoalPanel/Goal1").text);
        Assert.False(game.Active("LevelUI(Clone)/StatisticsWindow"));

        // The 2 Wood at (6.5,0) bring the total to 5, which completes the goal and opens the
        // statistics window.
        game.Do("mouse 6.5 0", "wait 0.5");
        Assert.Equal("Idle", State("Tree"));
        Assert.True(game.Active("LevelUI(Clone)/GoalPanel/Goal1/Done"));
        Assert.True(game.Active("LevelUI(Clone)/StatisticsWindow"));
        var results = ProfileManager.GetCurrentProfile().GetLevelResults();
        // The saved result has the gold time, the next level is unlocked, and the window's Total
        // equals the saved score.
        Assert.Equal((true, true), (results[0].GoldTime, results[1].Unlocked));
        Assert.Equal(game.Get<Text>("LevelUI(Clone)/StatisticsWindow/Total").text, results[0].Scores.ToString());
        Assert.True(Level.Instance.IsComplete());

        game.Do("click LevelUI(Clone)/StatisticsWindow/OkButton", "wait 1");
        Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AFoundIngredientIsLeftOutOfTheTooltipsShownAtTheEndAndGoesToTheBackpackOnContinue()
    {
        using var game = new Game("Level01");
        // The bush at (3,1) costs 1. By about 3.7 s it is Producing and shows its tooltip, and
        // once its herb is hovered up it is Picked, with no exception logged.
        game.Do("wait 1", "mouse 3 1 click", "wait 0.1", "hover " + Menu);
        Assert.Equal("1", game.Get<Text>("LevelUI(Clone)/LevelObjectTooltip/Costs/CostIcon(Clone)/Count").text);
        game.Do("leave " + Menu, "click " + Menu, "mouse 10 10", "wait 3.5", "mouse 3 1", "wait 0.2");
        Assert.Equal("Producing", State("Bush"));
        Assert.Equal("Bush", game.Get<Text>("LevelUI(Clone)/LevelObjectTooltip/Header").text);
        game.Do("wait 2.3", "mouse 3 0", "wait 1");
        Assert.DoesNotContain("Exception", game.Output.ToString());
        Assert.Equal("Picked", State("Bush"));
        // Completing the level keeps the herb out of the profile. Only the ingredient window's Ok
        // button adds it.
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 8", "mouse 5.5 0", "wait 0.5", "mouse 6.5 0", "wait 0.5");
        Assert.Equal(0, ProfileManager.GetCurrentProfile().GetInventoryItemCount("IngredientHerb"));
        game.Do("click LevelUI(Clone)/StatisticsWindow/OkButton");
        Assert.Equal("Herb (+1)", game.Get<Text>("LevelUI(Clone)/Ingredient/Item1").text);
        game.Do("click LevelUI(Clone)/Ingredient/OkButton");
        Assert.Equal(1, ProfileManager.GetCurrentProfile().GetInventoryItemCount("IngredientHerb"));
    }

    [Fact]
    public void UndrawnDropsAreGatheredAfterThirtySeconds()
    {
        // The drops lie on the level at 7.5 s. With the pointer at (0,5), away from them, they are
        // still there 29 s later and gone by 30.5 s, with all 5 Wood credited.
        using var game = Chop(7.5f);
        Assert.Equal(2, Drops().Count);
        game.Do("mouse 0 5", "wait 29");
        Assert.Equal(2, Drops().Count);
        game.Do("wait 1.5");
        Assert.Empty(Drops());
        Assert.Equal("5", Hud()["WoodIcon"]);
    }

    [Fact]
    public void TheClockStartsWithTheFirstTaskAndStopsWhilePaused()
    {
        using var game = new Game("Level01");
        int started = 0;
        // Counts the LevelStarted events from the dispatcher.
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelStarted, e => started++);
        game.Do("wait 1");
        // Waiting alone does not start the clock. The first task does: LevelStarted is raised
        // once, the start text is hidden, and about 1 s has run.
        Assert.Equal(0f, Level.Instance.CurrentLevelTime);
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 1");
        Assert.Equal(1, started);
        Assert.False(game.Active("LevelUI(Clone)/StartText"));
        Assert.InRange(Level.Instance.CurrentLevelTime, 0.9f, 1.1f);
        float bar = game.Get<RectTransform>("LevelUI(Clone)/TimePanel/Progress").rect.height;
        // The progress bar height read 1 s in lies between 97 and 99.
        Assert.InRange(bar, 97f, 99f);

        // Pausing sets timeScale to 0. The worker stays Running and the clock barely moves over 2
        // s; after resuming, the worker reaches Working.
        game.Do("click LevelUI(Clone)/PauseButton", "wait 2");
        Assert.True(game.Active("LevelUI(Clone)/PauseWindow"));
        Assert.Equal(("Running", 0f), (State("Worker"), Time.timeScale));
        Assert.InRange(Level.Instance.CurrentLevelTime, 0.9f, 1.2f);
        game.Do("click LevelUI(Clone)/PauseWindow/ResumeButton", "wait 1.5");
        Assert.Equal("Working", State("Worker"));
    }

    [Fact]
    public void TheCoinBlinksInTheGoldTimesLastTenSecondsAndFadesAfterIt()
    {
        using var game = new Game("Level01");
        Image coin = game.Get<Image>("LevelUI(Clone)/TimePanel/Coin");
        // The bush task starts the clock at about 1.1 s. 49.5 s later the coin is opaque. 0.6 s
        // on, inside the last 10 s of the 60 s gold time, its alpha is lowered as it blinks.
        game.Do("wait 1", "mouse 3 1 click", "wait 0.1", "click " + Menu, "mouse 10 10", "wait 49.5");
        Assert.Equal(1f, coin.color.a);
        game.Do("wait 0.6");
        Assert.InRange(coin.color.a, 0.4f, 0.95f);
        // Past 60 s the bar is empty, and over the next 10 s the coin's alpha falls by more than
        // 0.9.
        game.Do("wait 10.5");
        Assert.InRange(game.Get<RectTransform>("LevelUI(Clone)/TimePanel/Progress").rect.height, -1f, 0f);
        float fading = coin.color.a;
        game.Do("wait 10");
        Assert.True(coin.color.a < fading - 0.9f);
    }

    // Campaign: 10000 + (gold - t) x 100 under the gold time, else 2000; the other mode: 10000 + gold x 100.
    // Either way plus each resource x its ScoresModifier (Wood 5 x 10, Worker 1 x 100).
    [Theory]
    [InlineData(GameMode.Campaign, 0f, true)]
    [InlineData(GameMode.Campaign, 60f, false)]
    [InlineData(1, 60f, true)]
    public void TheScoreFollowsTheGameMode(int mode, float idle, bool gold)
    {
        using var game = new Game("Level01");
        ProfileManager.GetCurrentProfile().GameMode = mode;
        // The clock runs from the first task on, also when it is cancelled.
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 0.1", "mouse 6 1 click", "wait " + idle);
        // The real chop and the pickup of both drops complete the level, at t seconds on the
        // clock.
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 8", "mouse 5.5 0", "wait 0.5", "mouse 6.5 0", "wait 0.5");
        float t = Level.Instance.CurrentLevelTime;
        // Campaign pays (60 - t) x 100, rounded, only under the gold time; the other mode pays
        // 6000.
        int forTime = mode == GameMode.Campaign ? (gold ? Mathf.RoundToInt((60 - t) * 100) : 0) : 6000;
        Assert.Equal((gold ? 10000 : 2000) + forTime + 150, ProfileManager.GetCurrentProfile().GetLevelResults()[0].Scores);
        Assert.Equal(gold, game.Active("LevelUI(Clone)/StatisticsWindow/Perfect"));
    }

    [Fact]
    public void DropCountsFollowTheProducingTypeAndCountType()
    {
        using var game = new Game("Level01");
        var producing = Host.Find("Tree").GetComponent<StateProducingDrops>();
        FieldInfo count = typeof(DropToProduce).GetField("DropCount", BindingFlags.Instance | BindingFlags.NonPublic);
        DropToProduce Make(DropCountType type, int dropCount, int total)
        {
            var drop = new DropToProduce { DropPrefab = Resources.Load<GameObject>("Wood"), CountType = type, TotalCount = total };
            count.SetValue(drop, dropCount);
            return drop;
        }
        // 40 percent of what the level's objects produce (3 + 2).
        Assert.Equal(2, Make(DropCountType.PercentOfProduction, 40, 0).GetDropCount());

        // Records 3 Wood as gathered in an earlier play.
        ProfileManager.GetCurrentProfile().AddDropGathered(1, "Wood", 3);
        // The finite drop gives 3 with 3 left over all plays, all of them already used by the
        // recorded 3. onLevel gives 2 with 4 left for this level.
        var finite = Make(DropCountType.FiniteAtAll, 3, 3);
        var onLevel = Make(DropCountType.FiniteOnLevel, 2, 4);
        producing.SetDropsToProduce(new List<DropToProduce> { finite, onLevel });
        producing.SetProducingType(DropsType.Consistently);
        game.Do("wait 0.5", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 7.5");
        // The first drop was gathered up in an earlier play, so the second is produced and counted down.
        Assert.Equal(new[] { 2 }, Drops().Select(d => d.DropCount));
        // The finite count is set to 0, and onLevel's 4 falls to 2 after its drop of 2.
        Assert.Equal((0, 2), (finite.TotalCount, onLevel.TotalCount));

        // With OneFromList only one of the two entries is produced, and the 2 Food added pay for
        // the second chop.
        producing.SetDropsToProduce(new List<DropToProduce> { Make(DropCountType.FiniteOnLevel, 1, 9), Make(DropCountType.FiniteOnLevel, 4, 9) });
        producing.SetProducingType(DropsType.OneFromList);
        Level.Instance.ModifyResourceCount("Food", 2);
        game.Do("mouse 6 0", "wait 0.5", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 7.5");
        Assert.Single(Drops());
    }

    [Fact]
    public void AScriptedAchievementGoesOnFromItsSavedCountAndPopsUpWhenComplete()
    {
        // The achievement resumes from the saved count of 15.
        using var game = new Game("Level01", profiles: "{\"Profiles\":[{\"PlayerName\":\"Ann\",\"AchievementResults\":{\"Achievement11\":{\"CurrentCount\":15}}}]}");
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 8", "mouse 5.5 0", "wait 0.5");
        // The first 3 Wood lift the count to 18, not yet complete. The next 2 complete it, show
        // the Lumberjack popup, set the profile's new flag and write Complete to the saved file.
        Assert.Equal((false, 18), (ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement11").Complete, ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement11").CurrentCount));
        game.Do("mouse 6.5 0", "wait 0.5");
        Assert.True(ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement11").Complete);
        Assert.Equal("Lumberjack", game.Get<Text>("LevelUI(Clone)/AchievementsPopup/Title").text);
        Assert.True(ProfileManager.GetCurrentProfile().NewInAchievements);
        Assert.Contains("\"Complete\": true", System.IO.File.ReadAllText(Game.ProfilesFile));
    }

    [Fact]
    public void InLevelAchievementsCountIdlingAndClicks()
    {
        using var game = new Game("Level01");
        // Achievement64 is not complete after 29 s of idling and is complete by 30.1 s.
        game.Do("wait 29");
        Assert.False(ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement64").Complete);
        game.Do("wait 1.1");
        Assert.True(ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement64").Complete);
        // Achievement66 is not complete after nine clicks on the tree and completes on the tenth.
        game.Do("mouse 6 1");
        for (int i = 0; i < 9; i++)
        {
            game.Do("mouse 6 1 click");
        }
        Assert.False(ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement66").Complete);
        game.Do("mouse 6 1 click");
        Assert.True(ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement66").Complete);
    }
    [Fact]
    public void TriggersChangeStatesAndPlayAnimationsAndTheCounterStateRoutesByVisits()
    {
        // With the higher goal the level goes on. The first drop credited opens the gate and
        // raises the flag, and after both drops the tree is Idle again.
        using var game = Chop(8f);
        RaiseGoal();
        game.Do("mouse 5.5 0", "wait 0.5");
        Assert.Equal(("Open", "Raise"), (State("Gate"), game.Get<Animator>("Flag").CurrentStateName));
        game.Do("mouse 6.5 0", "wait 0.5");
        Assert.Equal("Idle", State("Tree"));

        // The 2 Food pay for a second chop. On this second round the tree goes to Falling after
        // the drops are picked up. A second later it is gone, replaced by a Stump at (6,1).
        Level.Instance.ModifyResourceCount("Food", 2);
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 5.6", "mouse 5.5 0", "wait 0.5", "mouse 6.5 0", "wait 0.5");
        Assert.Equal("Falling", State("Tree"));
        game.Do("wait 1");
        Assert.Null(Host.Find("Tree"));
        Assert.Equal(("Stump", new Vector3(6, 1, 0)), (State("Stump(Clone)"), Host.Find("Stump(Clone)").transform.position));
    }

    [Fact]
    public void TheWorkersAnimationFollowsItsDirection()
    {
        // At 1 s the worker runs right, toward the tree. By 2.5 s he plays Working, with the Angle
        // parameter at 0.
        using var game = Chop(1f);
        var animator = game.Get<Animator>("Worker");
        Assert.Equal("RunRight", animator.CurrentStateName);
        game.Do("wait 1.5");
        Assert.Equal(("Working", 0), (animator.CurrentStateName, animator.GetInteger(Animator.StringToHash("Angle"))));
    }

    [Fact]
    public void PartsAreSortedByDepthAndDropsComeFromThePool()
    {
        using var game = Chop(8f);
        RaiseGoal();
        // The worker at y 0 sorts in front of the tree at y 1.
        Assert.Equal((1, 0), (game.Get<SpriteRenderer>("Worker").sortingOrder, game.Get<SpriteRenderer>("Tree").sortingOrder));
        // The drop of 3 is kept before both drops are picked up. On the next production the same
        // object is on the level again, reused from the pool.
        Drop first = Drops().First(d => d.DropCount == 3);
        game.Do("mouse 5.5 0", "wait 0.5", "mouse 6.5 0", "wait 0.5", "mouse 0 5");
        Level.Instance.ModifyResourceCount("Food", 2);
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 5.6");
        Assert.Contains(first, Drops());
    }

    [Fact]
    public void TooltipsFollowThePointer()
    {
        using var game = new Game("Level01");
        // With the pointer at (4,1) the tooltip sits 0.5 above it.
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1", "hover " + Menu, "mouse 4 1", "wait 0.1");
        Assert.Equal(new Vector3(4, 1.5f, 0), Host.Find("LevelUI(Clone)/LevelObjectTooltip").transform.position);
        // Hovering the Food indicator shows its name in the plain tooltip and marks the pointer as
        // over the UI.
        game.Do("leave " + Menu, "hover LevelUI(Clone)/MainResourcePanel/Indicator(Clone)");
        Assert.Equal("Food", game.Get<Text>("LevelUI(Clone)/Tooltip/Info").text);
        Assert.True(Level.Instance.MouseIsOnUI);
    }

    // The main menu's Delete button has a tooltip, shown only while the button can be clicked.
    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void AButtonShowsItsTooltipOnlyWhileInteractable(int players, bool shown)
    {
        // With one player the Delete button cannot be clicked and its tooltip stays hidden; with
        // two players it shows.
        string names = string.Join(",", Enumerable.Range(1, players).Select(i => "{\"PlayerName\":\"P" + i + "\",\"GameMode\":0}"));
        using var game = new Game("Main", profiles: "{\"ActiveProfileIndex\":0,\"Profiles\":[" + names + "]}");
        game.Do("wait 1", "click MainMenu/PlayersButton", "hover MainMenu/PlayersWindow/DeletePlayerButton", "wait 0.1");
        Assert.Equal(shown, game.Active("MainMenu/Tooltip"));
    }

    [Fact]
    public void TheCameraIsLetterboxedAndShifted()
    {
        // The old ratios are saved because they are static and outlive the game; the finally block
        // puts them back.
        float fact = ScreensizeManager.FactAspectRatio, target = ScreensizeManager.TargetAspectRatio;
        ScreensizeManager.FactAspectRatio = 1.25f;
        ScreensizeManager.TargetAspectRatio = 4f / 3f;
        try
        {
            using var game = new Game("Level01");
            // The screen's 1.25 against the 4/3 target gives a view 1.25 / (4/3) = 15/16 high. It
            // is centred, leaving (1 - 15/16) / 2 = 1/32 above and below.
            Assert.Equal(new Rect(0, 1f / 32, 1, 15f / 16), game.Get<Camera>("Main Camera").rect);
            Assert.True(game.Active("BackgroundCam"));
            Assert.True(Camera.main.transform.position.x > 0);
        }
        finally
        {
            (ScreensizeManager.FactAspectRatio, ScreensizeManager.TargetAspectRatio) = (fact, target);
        }
    }
    [Fact]
    public void HoveringAnObjectSignalsItsCloudTaskForFiveSecondsAndShowsWhatItProduces()
    {
        using var game = new Game("Level01");
        // Hovering the tree at (6,1) puts the cloud at (7,3), showing +6.
        game.Do("wait 1", "mouse 6 1", "wait 0.1");
        Assert.Equal(new Vector3(7, 3, 0), Host.Find("LevelUI(Clone)/Cloud").transform.position);
        Assert.Equal(new[] { "+6" }, Host.Find("LevelUI(Clone)/Cloud/Container/MainCloud/Costs").GetComponentsInChildren<Text>().Select(t => t.text));
        // The cloud stays for 5 s after the pointer leaves: it is still shown at 4.5 s and gone at
        // 5 s.
        game.Do("mouse 0 5", "wait 4.5");
        Assert.True(game.Active("LevelUI(Clone)/Cloud"));
        game.Do("wait 0.5");
        Assert.False(game.Active("LevelUI(Clone)/Cloud"));

        // Once the tree is producing, its tooltip lists its name and the two pending yields.
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "mouse 0 5", "wait 5.2", "mouse 6 1", "wait 0.1");
        Assert.Equal(new[] { "Tree", "+3", "+2" }, Host.Find("LevelUI(Clone)/LevelObjectTooltip").GetComponentsInChildren<Text>().Select(t => t.text));
    }

    // A second Level destroys itself and leaves the running level, its instance and its pause alone.
    [Fact]
    public void ASecondLevelLeavesTheRunningOneAlone()
    {
        using var game = new Game("Level01");
        game.Do("wait 1", "click LevelUI(Clone)/PauseButton");
        // A second Level added while the first is paused does not replace Level.Instance or
        // unpause the game.
        new GameObject("Level2").AddComponent<Level>();
        game.Do("wait 0.1");
        Assert.Equal((Host.Find("Level").GetComponent<Level>(), 0f), (Level.Instance, Time.timeScale));
        // After Resume the first level still runs tasks: the worker sets off.
        game.Do("click LevelUI(Clone)/PauseWindow/ResumeButton", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 0.1");
        Assert.Equal("Running", State("Worker"));
    }

    // While the one cloud signals a tree, another tree's cloud task shows no tooltip: not a missing one, not the last one.
    [Fact]
    public void ACloudTaskShowsNoTooltipWhileTheCloudIsBusy()
    {
        using var game = new Game("Level01");
        // A second tree stands at (0,5), and the hover on the first tree keeps the cloud busy.
        Object.Instantiate(Host.Find("Tree")).transform.position = new Vector3(0, 5, 0);
        // Hovering the second tree's cloud item throws nothing, and neither does hovering it after
        // the first tree's item. The second hover shows no tooltip, and the cloud keeps the first
        // tree's +6.
        game.Do("wait 1", "mouse 6 1", "wait 0.1", "mouse 0 5 click", "wait 0.1", "hover " + Menu + "#2");
        Assert.DoesNotContain("Exception", game.Output.ToString());
        game.Do("leave " + Menu + "#2", "hover " + Menu, "leave " + Menu, "hover " + Menu + "#2");
        Assert.False(game.Active("LevelUI(Clone)/LevelObjectTooltip"));
        Assert.Equal(new[] { "+6" }, Host.Find("LevelUI(Clone)/Cloud/Container/MainCloud/Costs").GetComponentsInChildren<Text>().Select(t => t.text));
    }

    // A drop finite over all plays loses what earlier plays gathered once, not again at each production.
    [Fact]
    public void AFiniteAtAllDropCountsEarlierPlaysOnce()
    {
        using var game = new Game("Level01");
        RaiseGoal();
        // Worked numbers: with 1 Wood gathered earlier and a drop of 2, the first production
        // leaves 6 - 1 - 2 = 3. The second leaves 3 - 2 = 1, so the earlier 1 is taken only once.
        ProfileManager.GetCurrentProfile().AddDropGathered(1, "Wood", 1);
        var drop = new DropToProduce { DropPrefab = Resources.Load<GameObject>("Wood"), CountType = DropCountType.FiniteAtAll, TotalCount = 6 };
        typeof(DropToProduce).GetField("DropCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(drop, 2);
        var producing = Host.Find("Tree").GetComponent<StateProducingDrops>();
        producing.SetDropsToProduce(new List<DropToProduce> { drop });
        producing.SetProducingType(DropsType.Consistently);
        game.Do("wait 1", "mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 7.5", "mouse 6 0", "wait 0.5");
        Assert.Equal(3, drop.TotalCount);
        Level.Instance.ModifyResourceCount("Food", 2);
        game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "wait 7.5");
        Assert.Equal(1, drop.TotalCount);
    }
}
