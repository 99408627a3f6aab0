/*
 * Plays Level03 to check its robbers, road blockers, fog, the bush and the watchtower, and the
 * queue of dialogs and hints. Play opens the level and closes its first two dialogs with clicks,
 * which starts the robbers' timer. Tests that must act before that open the level themselves. Road
 * blockers are new GameObjects carrying LevelObjectPathBlocker, placed at road points. SetField
 * writes a component's private fields by reflection, so a template can be changed before robbers
 * are made from it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level03: the road runs from (0,0) east to a rock at (6,0) (Worker2 waits behind it at (9,0)) and west to (-3,0),
// where robbers come in once the first two dialogs are closed; they seek the tree at (3,4) (reached at (3,3)).
// The tower site at (-3,-2) becomes a watchtower whose built-in bonuses hold robbers off and reveal the bush at (-3,4).
public class HazardTests
{
    private const string Menu = "LevelUI(Clone)/ContextMenu/ContextMenuItem(Clone)";
    /// <summary>
    /// Robbers are copies of Templates/Gangster placed under LevelObjects, and this path finds the
    /// first of them.
    /// </summary>
    private const string Robber = "LevelObjects/Gangster(Clone)";

    // Closes the intro and the rock dialogs; the robbers start coming 3 s later.
    private static Game Play(string profile = null)
    {
        // A given profile is wrapped as the only and active one; without one, no profiles file is
        // written.
        var game = new Game("Level03", profiles: profile == null ? null : "{\"ActiveProfileIndex\":0,\"Profiles\":[" + profile + "]}");
        // The intro is closed after 1 s and the rock dialog 3 s later. The final 0.1 s lets the
        // second close take effect.
        game.Do("wait 1", "mouse 0 0 click", "wait 3", "mouse 0 0 click", "wait 0.1");
        return game;
    }

    private static LevelObject Lo(string path) => Host.Find(path).GetComponent<LevelObject>();

    private static string State(string path) => Lo(path).CurrentStateName;

    private static bool Shown(Game game, string dialog) => game.Active("Dialogs/" + dialog + "/Container");

    /// <summary>
    /// Finds the resource indicator whose icon sprite is WorkerIcon and returns its count text. In
    /// the rock tests this count leaves out the worker cut off behind the rock.
    /// </summary>
    private static string Workers() => Host.Find("LevelUI(Clone)/MainResourcePanel").GetComponentsInChildren<ResourceIndicator>()
        .First(i => i.GetComponentInChildren<Image>().sprite.name == "WorkerIcon").GetComponentInChildren<Text>().text;

    private static bool[] MenuItems() => Host.Find("LevelUI(Clone)/ContextMenu").GetComponentsInChildren<Button>().Select(b => b.interactable).ToArray();

    /// <summary>
    /// Presses the mouse on the object at the given point, then clicks its first menu item, waiting
    /// 0.1 s after each step.
    /// </summary>
    private static void Order(Game game, string at) => game.Do("mouse " + at + " down", "wait 0.1", "click " + Menu, "wait 0.1");

    /// <summary>
    /// Finds only non-public instance fields declared on the object's own runtime type.
    /// </summary>
    private static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void RobbersComeInAtTheReachableSpawnPointOneAtATime()
    {
        using var game = Play();
        // Three seconds after the rock dialog closes, including Play's 0.1 s, no robber exists at
        // 2.9 s. By 3.2 s one stands at the west end (-3,0), under LevelObjects.
        game.Do("wait 2.8");
        Assert.Null(Host.Find(Robber));
        game.Do("wait 0.3");
        Assert.True(Vector3.Distance(new Vector3(-3, 0, 0), Host.Find(Robber).transform.position) < 0.5f);
        Assert.Equal("LevelObjects", Host.Find(Robber).transform.parent.name);
        // Ten seconds later there is still exactly one Gangster, so robbers come in one at a time.
        game.Do("wait 10");
        Assert.Single(Object.FindObjectsOfType<LevelObject>(), o => o.LevelObjectType == "Gangster");
    }

    [Fact]
    public void SpawnPointsFollowTheRoadBlockersAndTheTotalCap()
    {
        using var game = new Game("Level03");
        // The log blocks the west spawn at (-3,0), and the rock keeps the east spawn at (9,0) out
        // of reach, so no robber comes in over 5 s.
        var westBlock = new GameObject("Log");
        westBlock.transform.position = new Vector3(-3, 0, 0);
        westBlock.AddComponent<LevelObjectPathBlocker>();
        game.Do("wait 1", "mouse 0 0 click", "wait 3", "mouse 0 0 click", "wait 5");
        Assert.Null(Host.Find(Robber));

        // With the rock gone the east spawn can be reached, and a robber comes in there within 4.1
        // s.
        Host.Find("LevelObjects/Rock").SetActive(false);
        game.Do("wait 4.1");
        Assert.True(Vector3.Distance(new Vector3(9, 0, 0), Host.Find(Robber).transform.position) < 0.5f);

        // A released robber is deactivated. The next one shows up under the same path 4.1 s later,
        // in Seeking. After that one is released too, none comes in over 10 s, so two robbers in
        // all is the cap here.
        Lo(Robber).CurrentStateName = "Released";
        Assert.False(game.Active(Robber));
        game.Do("wait 4.1");
        Assert.True(game.Active(Robber));
        Assert.Equal("Seeking", State(Robber));
        Lo(Robber).CurrentStateName = "Released";
        game.Do("wait 10");
        Assert.False(game.Active(Robber));
    }

    [Fact]
    public void ARobberDamagesTheTreeWhoseMenuIsDisabledUntilHeIsChased()
    {
        using var game = Play();
        // Five seconds after the robbers start, the robber is still Seeking and the tree's one
        // menu item is enabled.
        game.Do("wait 5", "mouse 3 4.5 down", "wait 0.1");
        Assert.Equal("Seeking", State(Robber));
        Assert.Equal(new[] { true }, MenuItems());
        // Three seconds later he is Damaging, the tree's item is disabled, and the damaging
        // state's Target is that tree.
        game.Do("wait 3");
        Assert.Equal("Damaging", State(Robber));
        Assert.Equal(new[] { false }, MenuItems());
        Assert.Same(Lo("LevelObjects/Tree"), ((DamagingState)Lo(Robber).CurrentState).Target);

        // Sending the worker to (3,3) puts the robber in Waiting, and the tree's menu item is
        // enabled again.
        game.Do("mouse 3 3 click", "wait 0.1", "click " + Menu, "wait 0.1");
        Assert.Equal(("Waiting", "Running"), (State(Robber), State("LevelObjects/Worker")));
        game.Do("mouse 3 4.5 click", "wait 0.1");
        Assert.Equal(new[] { true }, MenuItems());
    }

    [Theory]
    [InlineData(8.5f, false)]
    [InlineData(9.5f, true)]
    public void ARobberSeesTheTreeOnlyWithinItsRadiusAlongTheRoad(float radius, bool seen)
    {
        // From (-3,0) the tree's working point (3,3) is 6.7 away straight and 9 along the road.
        using var game = new Game("Level03");
        // The radius is set on the template before any robber exists, so the robber made from it
        // carries this radius.
        SetField(Host.Find("Templates/Gangster").GetComponent<StateSeekingEnemy>(), "LineOfSightRadius", radius);
        game.Do("wait 1", "mouse 0 0 click", "wait 3", "mouse 0 0 click", "wait 3.1");
        Assert.Equal("Seeking", State(Robber));
        // Both radii exceed the 6.7 straight distance, but only 9.5 reaches the road distance of
        // 9. The two cases differ, so the road distance is the one compared.
        Assert.Equal(seen, Lo("LevelObjects/Tree").GetNearestWorkingPoint(Lo(Robber), "Damaging") == null);
    }

    [Fact]
    public void ChasedRobbersLeaveAndAreReleasedCountingForTheGoal()
    {
        using var game = Play();
        // The chase order at 8 s puts the robber in Leaving within 3.5 s and counts him for the
        // goal at once. Six seconds later he has been released: inactive, and reading Seeking
        // again.
        game.Do("wait 8", "mouse 3 3 click", "wait 0.1", "click " + Menu, "wait 3.5");
        Assert.Equal("Leaving", State(Robber));
        Assert.Equal("Chase away the robbers: 1 of 2", game.Get<Text>("LevelUI(Clone)/GoalPanel/Goal1").text);
        game.Do("wait 6");
        Assert.False(game.Active(Robber));
        Assert.Equal("Seeking", State(Robber));
    }

    [Fact]
    public void TheWatchtowerHoldsRobbersOffAndSlowsThemDown()
    {
        using var game = new Game("Level03");
        // The tower site is ordered right after the intro closes, before the rock dialog starts
        // the robbers' timer, and the watchtower stands within 3.5 s.
        game.Do("wait 1", "mouse 0 0 click", "wait 0.1");
        Order(game, "-3 -2");
        game.Do("wait 3.5");
        Assert.True(game.Active("LevelObjects/Watchtower(Clone)"));
        Assert.True(Level.Instance.HasOnLevelBonuses());

        // With the tower's bonuses on, no robber is in at 5.8 s after the rock dialog closes,
        // against 3 s without it. One is in by 6.1 s and is still Seeking 15 s later, slowed down.
        game.Do("mouse 0 0 click", "wait 5.8");
        Assert.Null(Host.Find(Robber));
        game.Do("wait 0.3");
        Assert.NotNull(Host.Find(Robber));
        game.Do("wait 15");
        Assert.Equal("Seeking", State(Robber));
    }

    [Fact]
    public void TheFogHidesWhatLiesOutsideItsAreasButNotWhatRuns()
    {
        using var game = Play();
        // At the start only the chest and the ruins lie outside the fog's areas.
        Assert.Equal(new[] { "Chest", "Ruins" }, Object.FindObjectsOfType<LevelObject>().Where(o => o.Hidden).Select(o => o.name).OrderBy(n => n));

        Fog fog = Level.Instance.Fog;
        LevelObject worker = Lo("LevelObjects/Worker");
        // Disabling and then enabling the Fog component makes it work Hidden out again for the
        // objects where they now stand.
        worker.transform.position = new Vector3(12, 0, 0);
        fog.enabled = false;
        fog.enabled = true;
        Assert.True(worker.Hidden);
        Lo("LevelObjects/Ruins").transform.position = new Vector3(5, 5, 0);
        var runner = UnityEngine.Object.Instantiate(Host.Find("Templates/Gangster"));
        runner.transform.SetParent(Host.Find("LevelObjects").transform, false);
        runner.transform.position = new Vector3(-12, 0, 0);
        // A robber in Leaving stays visible even at (-12,0), outside the areas. Meanwhile the
        // moved worker is hidden and the ruins moved to (5,5) are shown.
        runner.GetComponent<LevelObject>().CurrentStateName = "Leaving";
        fog.enabled = false;
        fog.enabled = true;
        Assert.False(Lo("LevelObjects/Ruins").Hidden);
        Assert.False(runner.GetComponent<LevelObject>().Hidden);
    }

    [Fact]
    public void TheBushHidesTheChestAndItsDropsUntilTheWatchtowerRevealsThem()
    {
        using var game = new Game("Level03");
        game.Do("wait 1", "mouse 0 0 click", "wait 0.1");
        // Behind the bush the chest is fully transparent while the bush is opaque, and the bush's
        // tooltip lists only its cost of 1.
        Assert.Equal((true, 0f, 1f), (Lo("LevelObjects/Chest").Hidden, Host.Find("LevelObjects/Chest").GetComponent<SpriteRenderer>().color.a,
            Host.Find("LevelObjects/Bush").GetComponent<SpriteRenderer>().color.a));
        game.Do("mouse -3 4 down", "wait 0.1", "hover " + Menu);
        Assert.Equal(new[] { "1" }, Host.Find("LevelUI(Clone)/LevelObjectTooltip/Costs").GetComponentsInChildren<Text>().Select(t => t.text));

        game.Do("leave " + Menu);
        // Once the watchtower is built the chest is revealed. The bush's tooltip adds the chest's
        // +2, the chest's renderer is enabled at full alpha, and the bush fades to 0.4.
        Order(game, "-3 -2");
        game.Do("wait 3.5", "mouse -3 4 down", "wait 0.1", "hover " + Menu);
        Assert.Equal(new[] { "1", "+2" }, Host.Find("LevelUI(Clone)/LevelObjectTooltip/Costs").GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.True(Host.Find("LevelObjects/Chest").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal((1f, 0.4f), (Host.Find("LevelObjects/Chest").GetComponent<SpriteRenderer>().color.a,
            Host.Find("LevelObjects/Bush").GetComponent<SpriteRenderer>().color.a));
    }

    [Fact]
    public void TheRockCutsOffTheSecondWorkerUntilItIsCleared()
    {
        using var game = Play();
        // Worker2 behind the rock is not counted. With the only free worker sent to the tree, the
        // bush's task waits and Worker2 stays Idle.
        Assert.Equal("1", Workers());
        Assert.True(Lo("LevelObjects/Worker2").IsPathBlocked());
        Order(game, "3 4");
        Order(game, "-3 4");
        game.Do("wait 1");
        Assert.Equal(("Waiting", "Idle"), (State("LevelObjects/Bush"), State("LevelObjects/Worker2")));

        // Removing the rock makes Worker2 count, and within 0.2 s he runs to the waiting bush
        // task.
        Host.Find("LevelObjects/Rock").SetActive(false);
        game.Do("wait 0.2");
        Assert.Equal(("2", "Running"), (Workers(), State("LevelObjects/Worker2")));
    }

    [Fact]
    public void ClearingTheRockReleasesItsBlock()
    {
        using var game = Play();
        // The rock is cleared within 4 s of the order, the worker count rises to 2, and the Freed
        // dialog shows.
        game.Do("mouse 6 0 click", "wait 0.1", "click " + Menu, "wait 4");
        Assert.False(game.Active("LevelObjects/Rock"));
        Assert.Equal("2", Workers());
        Assert.True(Shown(game, "Freed"));
    }

    [Fact]
    public void DialogsQueueTypeTheirTextAndCloseOnAClickOrOnTheirTriggers()
    {
        using var game = new Game("Level03");
        // At 0.5 s the intro is still typing: its text is a shorter start of the full line, and
        // the rock dialog waits behind it.
        game.Do("wait 0.5");
        Assert.True(Shown(game, "Intro"));
        Assert.False(Shown(game, "Rock"));
        string typed = game.Get<Text>("Dialogs/Intro/Container/TextArea/Text").text;
        Assert.StartsWith(typed, "Robbers roam these woods. Keep them away from our tree!");
        Assert.NotEqual(typed.Length, "Robbers roam these woods. Keep them away from our tree!".Length);

        // Each click closes the dialog on screen and the next one in the queue shows; the rock
        // dialog is then DialogUI's active message.
        game.Do("mouse 0 0 click", "wait 0.1");
        Assert.Equal((false, true), (Shown(game, "Intro"), Shown(game, "Rock")));
        Assert.Same(Host.Find("Dialogs/Rock").GetComponent<Dialog>(), Level.Instance.DialogUI.ActiveMessage);
        game.Do("mouse 0 0 click", "wait 0.1");
        Assert.True(Shown(game, "RockHint"));
        // The rock hint closes on its trigger, a press on the rock at (6,0), without any click.
        game.Do("mouse 6 0 down", "wait 0.1");
        Assert.False(Shown(game, "RockHint"));

        // The robber dialog shows 8.5 s later, and a click closes it.
        game.Do("wait 8.5");
        Assert.True(Shown(game, "Robber"));
        game.Do("mouse 0 0 click", "wait 0.1");
        Assert.False(Shown(game, "Robber"));
    }

    [Fact]
    public void AHintHeldForTheLevelStartQueuesBehindTheDialogsOnScreen()
    {
        // With the tutor option on, at 8 s the robber is Damaging and the chase is ordered. The
        // rock hint is still up, while the robber dialog and the tower hint wait behind it.
        using var game = Play("{\"GameMode\":0,\"ShowTutor\":true}");
        game.Do("wait 8");
        Assert.Equal("Damaging", State(Robber));
        Order(game, "3 3");
        Assert.Equal((true, false, false), (Shown(game, "RockHint"), Shown(game, "Robber"), Shown(game, "TowerHint")));
        // Ten seconds later the rock hint is gone and the robber dialog shows. Its click brings up
        // the tower hint, and after 10 s more no message is active.
        game.Do("wait 10");
        Assert.Equal((false, true, false), (Shown(game, "RockHint"), Shown(game, "Robber"), Shown(game, "TowerHint")));
        game.Do("mouse 0 0 click", "wait 0.1");
        Assert.Equal((false, true), (Shown(game, "Robber"), Shown(game, "TowerHint")));
        game.Do("wait 10");
        Assert.Null(Level.Instance.DialogUI.ActiveMessage);
    }

    [Theory]
    [InlineData("{\"GameMode\":0,\"ShowTutor\":true}", true, true)]
    [InlineData("{\"GameMode\":1,\"ShowTutor\":true}", true, false)]
    [InlineData("{\"GameMode\":0,\"ShowTutor\":false}", false, false)]
    public void HintsShowByTheProfilesTutorOptionAndTheCasualOnesOnlyInCasualMode(string profile, bool rockHint, bool towerHint)
    {
        using var game = Play(profile);
        // Right after Play the rock hint shows only with the tutor option on, and it is then
        // DialogUI's active message; otherwise nothing is active.
        Assert.Equal(rockHint, Shown(game, "RockHint"));
        Assert.False(Shown(game, "TowerHint"));
        Assert.Same(rockHint ? Host.Find("Dialogs/RockHint").GetComponent<Tutorial>() : null, Level.Instance.DialogUI.ActiveMessage);

        // Clearing the rock closes the rock hint. With mode 0 and the tutor on, the tower hint
        // shows; it is still up at 9.1 s and gone by 10.2 s.
        Order(game, "6 0");
        game.Do("wait 0.1");
        Assert.Equal((false, towerHint), (Shown(game, "RockHint"), Shown(game, "TowerHint")));
        game.Do("mouse 0 0 click", "wait 9");
        Assert.Equal(towerHint, Shown(game, "TowerHint"));
        game.Do("wait 1.1");
        Assert.False(Shown(game, "TowerHint"));
    }

    // Each spawn point in turn is blocked while the robber waits to come in: he comes in at the other.
    [Theory]
    [InlineData(-3f, 9f)]
    [InlineData(9f, -3f)]
    public void ARobberComesInWhereTheRoadIsStillOpenWhenTheSpawnWaitEnds(float blocked, float open)
    {
        using var game = new Game("Level03");
        // The rock is removed before the rock dialog is closed, so both spawns are reachable when
        // the 3 s wait starts.
        game.Do("wait 1", "mouse 0 0 click", "wait 3");
        Host.Find("LevelObjects/Rock").SetActive(false);
        game.Do("mouse 0 0 click", "wait 1");
        // The log goes down 1 s into the wait, and at 3.1 s the robber has come in at the spawn
        // that is still open.
        var block = new GameObject("Log");
        block.transform.position = new Vector3(blocked, 0, 0);
        block.AddComponent<LevelObjectPathBlocker>();
        game.Do("wait 2.1");
        Assert.True(Vector3.Distance(new Vector3(open, 0, 0), Host.Find(Robber).transform.position) < 0.5f);
    }

    // With every waypoint blocked a robber at the road's start has nowhere to roam: he stays, and the game runs on.
    [Fact]
    public async System.Threading.Tasks.Task ARobberWithTheWholeRoadBlockedStaysWhereHeIs()
    {
        using var game = new Game("Level03");
        game.Do("wait 1");
        // A blocker on every waypoint leaves no stretch of road to walk.
        foreach (Waypoint waypoint in Level.Instance.Road.AllWaypoints)
        {
            var block = new GameObject("Log");
            block.transform.position = waypoint.transform.position;
            block.AddComponent<LevelObjectPathBlocker>();
        }
        var robber = Object.Instantiate(Host.Find("Templates/Gangster"));
        robber.transform.SetParent(Host.Find("LevelObjects").transform, false);
        // The step runs on another thread with a 10 s limit, so a hang in the robber's search
        // fails the test with a timeout instead of stopping the run.
        await System.Threading.Tasks.Task.Run(() => game.Do("wait 1")).WaitAsync(System.TimeSpan.FromSeconds(10));
        // The robber made from the template stays at the zero position and in Seeking.
        Assert.Equal(("Seeking", Vector3.zero), (robber.GetComponent<LevelObject>().CurrentStateName, robber.transform.position));
    }
}
