/*
 * Plays Level02 through the Game driver and checks how bonuses change Food, timings, drop counts
 * and object states. These bonuses come from equipped items, the bonus panel, the chest's drops
 * and the level itself. Each test builds a profile with Player, starts the level with Level, then
 * drives the pointer and the panel by path strings. State, Food, Inventory, Dropped, Shown and
 * WoodDrops read the results back from the running scene. Inventory finds the panel's copy of an
 * item bonus. Dropped reads the bonus held by a drop template, so a test can call EnableBonus on
 * it without opening the chest.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level02: a worker at (0,0); a tree at (6,1) whose Chop costs the worker and 10 Food (of 40), takes a 2 s walk,
// 4 s of work and 4 s of growth, and gives 3 Wood at (6,0); a chest at (-3,1) whose Open gives six bonus drops
// at x = -5.5 .. -0.5, y = 0, past mud (from the start to (-2.5,0)) that halves the walk; a gate at (3,2).
// The level's own bonus adds 30 s to the gold time (60 s).
public class BonusTests
{
    private const string Menu = "LevelUI(Clone)/ContextMenu/ContextMenuItem(Clone)";
    /// <summary>
    /// Panel items are addressed by appending the bonus name, as in Panel + "SpeedPotion", with
    /// their Icon and Value children under that.
    /// </summary>
    private const string Panel = "LevelUI(Clone)/BonusPanel/";

    /// <summary>
    /// Wraps the three JSON fragments in one profile at index 0, which is also the active one.
    /// counts maps item names to owned numbers, grades maps them to item grades, and equipped maps
    /// them to a slot name; an empty slot string is how the consumable tests put a potion in the
    /// backpack.
    /// </summary>
    private static string Player(string counts, string grades = "", string equipped = "")
    {
        return "{\"ActiveProfileIndex\":0,\"Profiles\":[{\"PlayerName\":\"Ann\",\"InventoryCounts\":{" + counts + "},\"InventoryGrades\":{" + grades
            + "},\"EquippedItems\":{" + equipped + "}}]}";
    }

    private static Game Level(string profile)
    {
        // The one second lets the level and its bonus panel come up before a test reads or clicks
        // them.
        var game = new Game("Level02", profiles: profile);
        game.Do("wait 1");
        return game;
    }

    /// <summary>
    /// Clicks the tree, takes its first menu item, then parks the pointer at (10,10) so that no
    /// object or drop stays under it.
    /// </summary>
    private static void Chop(Game game) => game.Do("mouse 6 1 click", "wait 0.1", "click " + Menu, "mouse 10 10");

    private static void OpenChest(Game game)
    {
        // The 5 s wait lets the chest open and drop its bonuses. Each of the six drop spots is
        // then hovered for 0.1 s, which collects that drop into the panel.
        game.Do("mouse -3 1 click", "wait 0.1", "click " + Menu, "wait 5");
        foreach (float x in new[] { -5.5f, -4.5f, -3.5f, -2.5f, -1.5f, -0.5f })
        {
            game.Do($"mouse {x} 0", "wait 0.1");
        }
        game.Do("mouse 10 10", "wait 0.5");
    }

    private static string State(string path) => Host.Find(path).GetComponent<LevelObject>().CurrentStateName;

    private static int Food() => global::Level.Instance.GetResourceCount("Food");

    /// <summary>
    /// Returns null when the profile gives the panel no such bonus, so a test expecting one fails
    /// at its next call on the result.
    /// </summary>
    private static LevelBonus Inventory(string name) => global::Level.Instance.GetInventoryBonuses().Bonuses.Find(b => b.name == name);

    private static LevelBonus Dropped(string name) => Host.Find("Templates/" + name).GetComponent<BonusDrop>().Bonus;

    /// <summary>
    /// Lists indicator names in hierarchy order, which is the order the drop test compares against.
    /// </summary>
    private static string[] Shown() => Host.Find("LevelUI(Clone)/BonusPanel").GetComponentsInChildren<BonusIndicator>().Select(i => i.name).ToArray();

    /// <summary>
    /// Only enabled drops are counted, so drops that are switched off are left out.
    /// </summary>
    private static int[] WoodDrops() => Object.FindObjectsOfType<ResourceDrop>().Where(d => d.enabled).Select(d => d.DropCount).ToArray();

    [Fact]
    public void EquippedItemsGiveTheirPassiveBonusesFromTheStart()
    {
        // Without items the walk takes 2 s and the tree produces at 6 s. Here the worker is
        // Working at 1.8 s and the tree is Producing at 5 s, so the items shortened the walk and
        // the work. Food at 31 rather than 30 shows the chop cost 9 of the 40 instead of 10.
        using var game = Level(Player("\"Axe\":1,\"Boots\":1", "\"Axe\":1,\"Boots\":3", "\"Axe\":\"MaleTabHeroSlot1\",\"Boots\":\"MaleTabHeroSlot2\""));
        Chop(game);
        game.Do("wait 1.7");
        Assert.Equal((31, "Working"), (Food(), State("Worker")));
        game.Do("wait 3.2");
        Assert.Equal("Producing", State("Tree"));
    }

    [Fact]
    public void ClickingABonusPaysItsCostRunsItForItsDurationThenItEnds()
    {
        // The 40 Food less the potion's cost of 2 leaves 38. The bonus then runs for 20 s: it is
        // still active at 19.8 s and over at 20.1 s, and no further Food is taken.
        using var game = Level(Player("\"PotionSpeed\":1"));
        Assert.Equal(new[] { "SpeedPotion" }, Shown());
        game.Do("hover " + Panel + "SpeedPotion");
        Assert.Equal(("Speed potion", "Work on the trees takes half the time."),
            (game.Get<Text>("LevelUI(Clone)/Tooltip/Header").text, game.Get<Text>("LevelUI(Clone)/Tooltip/Info").text));
        game.Do("leave " + Panel + "SpeedPotion", "click " + Panel + "SpeedPotion", "wait 0.1");
        Assert.Equal((38, true), (Food(), Inventory("SpeedPotion").IsActive()));
        // While the bonus runs, its icon shows the Off sprite and its button cannot be clicked, so
        // it cannot be started a second time.
        Assert.Equal(("BonusSpeedPotionOff", false), (game.Get<Image>(Panel + "SpeedPotion/Icon").sprite.name, game.Get<Button>(Panel + "SpeedPotion").interactable));
        game.Do("wait 19.7");
        Assert.True(Inventory("SpeedPotion").IsActive());
        game.Do("wait 0.3");
        Assert.Equal((38, false), (Food(), Inventory("SpeedPotion").IsActive()));
        Assert.Equal(("BonusSpeedPotion", true), (game.Get<Image>(Panel + "SpeedPotion/Icon").sprite.name, game.Get<Button>(Panel + "SpeedPotion").interactable));
    }

    [Fact]
    public void BonusDropsGoToThePanelAndAreUsedOneAtATime()
    {
        using var game = Level(Player(""));
        OpenChest(game);
        // WaterRune is filtered out so that the order of the six chest drops is checked whatever
        // else the panel holds.
        Assert.Equal(new[] { "AutoDrop", "FoodBasket", "Growth", "Bargain", "Ripe", "GateKey" }, Shown().Where(n => n != "WaterRune"));
        // Each collected drop shows a count of 1. Using the FoodBasket adds 10 to the 40 Food and
        // removes it from the panel.
        Assert.Equal("1", game.Get<Text>(Panel + "FoodBasket/Value").text);
        game.Do("click " + Panel + "FoodBasket", "wait 0.1");
        Assert.Equal(50, Food());
        Assert.DoesNotContain("FoodBasket", Shown());
    }

    [Fact]
    public void TheLevelsOwnBonusesAreOnWhileTheirComponentIs()
    {
        using var game = Level(Player("\"RuneWater\":1"));
        // 90 is the 60 s gold time plus the 30 s added by the level's own bonus.
        Assert.Equal(90f, global::Level.Instance.LevelTimeForGold);
        Assert.Contains("WaterRune", Shown());

        // Deactivating the LevelBonuses object turns its bonuses off: the gold time falls back to
        // 60 s and the rune leaves the panel.
        Host.Find("LevelBonuses").SetActive(false);
        game.Do("wait 0.1");
        Assert.Equal(60f, global::Level.Instance.LevelTimeForGold);
        Assert.DoesNotContain("WaterRune", Shown());
    }

    [Fact]
    public void SpeedUpsShortenWorkAndGrowth()
    {
        using var game = Level(Player("\"PotionSpeed\":1"));
        // The potion halves the 4 s of work, so the tree produces by 4.1 s (2 s walk plus 2 s
        // work). Gathering by 5.2 s shows that the Growth bonus, with the potion, cut the 4 s of
        // growth to under 1.2 s.
        game.Do("click " + Panel + "SpeedPotion");
        Dropped("Growth").EnableBonus();
        Chop(game);
        game.Do("wait 4.1");
        Assert.Equal("Producing", State("Tree"));
        game.Do("wait 1.1");
        Assert.Equal("Gathering", State("Tree"));
    }

    // The mud between the start and the chest halves the walk (3 units at 1.5 a second); boots of grade 3 lift that limit.
    [Theory]
    [InlineData("", "Running")]
    [InlineData("\"Boots\":\"MaleTabHeroSlot1\"", "Working")]
    public void BootsLimitHowMuchTheMudSlowsTheWorkers(string equipped, string state)
    {
        using var game = Level(Player("\"Boots\":1", "\"Boots\":3", equipped));
        // The worker is checked 1.4 s after the order. Without boots he is still wading the 2 s
        // stretch; with grade 3 boots equipped he has arrived and is Working.
        game.Do("mouse -3 1 click", "wait 0.1", "click " + Menu, "wait 1.3");
        Assert.Equal(state, State("Worker"));
    }

    // The mud's waypoints pick the worker's second animation set; a task cancelled there is cancelled once he is out.
    [Fact]
    public void TheWorkerWadesThroughTheMudAndACancelThereWaitsTillHeLeavesIt()
    {
        using var game = Level(Player(""));
        game.Do("mouse -3 1 click", "wait 0.1", "click " + Menu, "wait 0.5");
        // Half a second after the order the worker is in the mud, and his animator plays WadeDown
        // from the wading set.
        Assert.Equal("WadeDown", game.Get<Animator>("Worker").CurrentStateName);
        // A second click on the chest cancels the task, but the worker keeps Running while in the
        // mud. The 2 s wait lets him come out and go Idle, after which a new order opens the
        // chest.
        game.Do("mouse -3 1 click", "wait 0.1");
        Assert.Equal(("Closed", "Running"), (State("Chest"), State("Worker")));
        game.Do("wait 2");
        Assert.Equal("Idle", State("Worker"));
        game.Do("mouse -3 1 click", "wait 0.1", "click " + Menu, "wait 5");
        Assert.Equal("Gathering", State("Chest"));
    }

    [Fact]
    public void RunesAndDropsGiveMoreWoodAndCheaperBonuses()
    {
        using var game = Level(Player("\"RuneFire\":1,\"PotionSpeed\":1", "\"RuneFire\":1", "\"RuneFire\":\"FemaleTabHeroSlot1\""));
        // The FireRune and the potion together take 3 Food, and the potion's share is the 1
        // asserted under Bargain, so 40 falls to 37. The chop takes 10 more, leaving 27. With the
        // rune on, the tree's 3 Wood comes out as one drop of 6.
        game.Do("click " + Panel + "FireRune");
        Dropped("Bargain").EnableBonus();
        Assert.Equal(1, Inventory("SpeedPotion").GetCosts()[0].GetCount());
        game.Do("click " + Panel + "SpeedPotion");
        Assert.Equal(37, Food());
        Chop(game);
        game.Do("wait 8.5");
        Assert.Equal((27, "Gathering"), (Food(), State("Tree")));
        Assert.Equal(new[] { 6 }, WoodDrops());
    }

    [Fact]
    public void AutoDropGathersWoodAndTheWaterRuneChopsAgain()
    {
        using var game = Level(Player("\"RuneWater\":1"));
        // The rune costs 2 Food and orders a chop that pays 10 more, so Food is 28 and the tree is
        // Waiting for the worker.
        game.Do("click " + Panel + "WaterRune", "wait 1.2");
        Assert.Equal((28, "Waiting"), (Food(), State("Tree")));
        Dropped("AutoDrop").EnableBonus();
        // Within 12 s AutoDrop gathers the 3 Wood without any hover, and the rune has ordered the
        // next chop, taking Food to 18 with the tree Working.
        game.Do("wait 12");
        Assert.Equal(3, global::Level.Instance.GetResourceCount("Wood"));
        Assert.Equal((18, "Working"), (Food(), State("Tree")));
    }

    [Fact]
    public void TheHatMakesBonusesLastLonger()
    {
        using var game = Level(Player("\"Hat\":1,\"PotionSpeed\":1", "\"Hat\":2", "\"Hat\":\"MaleTabHeroSlot1\""));
        // With a grade 2 hat the potion's 20 s becomes 24 s, while the Growth drop's duration
        // reads 20 s.
        Assert.Equal(24f, Inventory("SpeedPotion").GetDuration(), 3);
        Assert.Equal(20f, Dropped("Growth").GetDuration());
        // The longer potion is still on at 23.8 s and off at 24.1 s.
        game.Do("click " + Panel + "SpeedPotion", "wait 23.8");
        Assert.True(Inventory("SpeedPotion").IsActive());
        game.Do("wait 0.3");
        Assert.False(Inventory("SpeedPotion").IsActive());
    }

    [Fact]
    public void TransitionBonusesMoveObjectsAndTheGateKeyPutsTheGateBack()
    {
        using var game = Level(Player(""));
        OpenChest(game);
        // Ripe moves the tree straight to Producing and leaves the panel; GateKey opens the gate.
        // After 10 s the gate is Closed again and Ripe is no longer active.
        game.Do("click " + Panel + "Ripe", "click " + Panel + "GateKey", "wait 0.1");
        Assert.Equal(("Producing", "Open"), (State("Tree"), State("Gate")));
        Assert.DoesNotContain("Ripe", Shown());
        game.Do("wait 10");
        Assert.Equal("Closed", State("Gate"));
        Assert.False(Dropped("Ripe").IsActive());
    }

    // Item bonuses take their grade's modifier (the last one past the list), and nothing once the item is unequipped.
    [Fact]
    public void ItemModifiersFollowTheGrade()
    {
        using var game = Level(Player("\"Axe\":1", "\"Axe\":2", "\"Axe\":\"MaleTabHeroSlot1\""));
        // At grade 2 the modifier is 1.25, so the 10 Food task shows 8 (10 / 1.25). Two upgrades
        // take the grade past the list and give 1.43. Unequipping the axe drops the modifier to 0.
        var axe = (ReduceTaskCostBonus)Inventory("Axe");
        Assert.Equal(1.25f, axe.GetCostModifier());
        game.Do("mouse 6 1 click", "wait 0.1", "hover " + Menu);
        Assert.Equal("8", Host.Find("LevelUI(Clone)/LevelObjectTooltip/Costs").GetComponentsInChildren<Text>()[1].text);
        ProfileManager.GetCurrentProfile().UpgradeInventoryItem("Axe");
        ProfileManager.GetCurrentProfile().UpgradeInventoryItem("Axe");
        Assert.Equal(1.43f, axe.GetCostModifier());
        ProfileManager.GetCurrentProfile().UnequipItem("Axe");
        Assert.Equal(0f, axe.GetCostModifier());
    }

    // The panel holds the bonuses of owned items (equipped, where the bonus asks for it), usable while affordable.
    [Fact]
    public void ThePanelShowsOwnedItemsBonusesUsableWhileAffordable()
    {
        using var game = Level(Player("\"RuneFire\":1,\"RuneWater\":1,\"PotionSpeed\":0"));
        // Only WaterRune shows: the potion count is 0 and the FireRune is not equipped.
        Assert.Equal(new[] { "WaterRune" }, Shown());
        // With 1 Food left, the rune's cost of 2 cannot be paid. The click therefore leaves Food
        // at 1, the bonus off and the Off icon in place.
        global::Level.Instance.ModifyResourceCount("Food", -39);
        game.Do("wait 0.1", "click " + Panel + "WaterRune");
        Assert.Equal(("BonusWaterRuneOff", 1), (game.Get<Image>(Panel + "WaterRune/Icon").sprite.name, Food()));
        Assert.False(Inventory("WaterRune").IsActive());
    }

    // Completing the level uses up one of each consumable of the level's item bonuses that the player has
    // equipped (the backpack equips a consumable with no slot) or used on the level.
    [Theory]
    [InlineData("\"PotionSpeed\":2", "", false, 2)]
    [InlineData("\"PotionSpeed\":2", "\"PotionSpeed\":\"\"", false, 1)]
    [InlineData("\"PotionSpeed\":2", "", true, 1)]
    [InlineData("", "", false, 0)]
    public void CompletingTheLevelUsesUpTheConsumablesThePlayerHas(string counts, string equipped, bool use, int left)
    {
        // Worked cases: 2 potions neither equipped nor used stay at 2. Equipping one in the
        // backpack, or using one, leaves 1. With none owned the count stays 0.
        using var game = Level(Player(counts, "", equipped));
        if (use)
        {
            game.Do("click " + Panel + "SpeedPotion");
        }
        OpenChest(game);
        // The three drop bonuses from the chest complete the level within 10 s, which IsComplete
        // confirms before the count is read.
        game.Do("click " + Panel + "Growth", "click " + Panel + "AutoDrop", "click " + Panel + "Ripe", "wait 10");
        Assert.True(global::Level.Instance.IsComplete());
        Assert.Equal(left, ProfileManager.GetCurrentProfile().GetInventoryItemCount("PotionSpeed"));
    }

    // A transition bonus with a negative wait moves the affected objects once more when it ends, and then is off.
    [Fact]
    public void ATransitionBonusWithANegativeWaitEndsAfterMovingTheObjects()
    {
        using var game = Level(Player(""));
        OpenChest(game);
        LevelBonus ripe = Dropped("Ripe");
        // Reflection writes two private fields before the bonus is used. The Ripe bonus gets a
        // wait of -1, and its first transition gets a minimum unaffected count of 1.
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        typeof(LevelObjectStateTransitionBonus).GetField("TimeToWaitBetweenTransitions", flags).SetValue(ripe, -1f);
        var transition = ((System.Collections.Generic.List<PossibleStatesTransitionDescription>)typeof(LevelObjectStateTransitionBonus)
            .GetField("PossibleTransitions", flags).GetValue(ripe))[0];
        typeof(PossibleStatesTransitionDescription).GetField("_MinimumNotAffectedCount", flags).SetValue(transition, 1f);
        game.Do("click " + Panel + "Ripe", "wait 0.1");
        // Right after the click the tree is still Idle and the bonus is active. Within 10 s the
        // tree has moved to Producing and the bonus has switched itself off.
        Assert.Equal(("Idle", true), (State("Tree"), ripe.IsActive()));
        game.Do("wait 10");
        Assert.Equal(("Producing", false), (State("Tree"), ripe.IsActive()));
    }
}
