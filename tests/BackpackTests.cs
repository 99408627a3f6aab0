/*
 * Drives the backpack, achievements and extras screens end to end through a Game object. Each test
 * builds a Game for a scene, often with a profiles JSON made by Seed, then feeds it scripted input
 * such as clicks, hovers, mouse events and waits through Do. It then checks widgets found by scene
 * path and the current profile from ProfileManager. Persistence is checked by Restart, which
 * carries the profiles file text into a fresh Game, so whatever the first run saved must show up
 * in the second. Tests that call Restart keep the Game in a plain variable and dispose the last
 * one by hand; the rest rely on using.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BackpackTests
{
    /// <summary>
    /// Path prefix of the male (boy) tab inside the backpack window; item names are appended to it,
    /// as in Tab + "Boots/Craft".
    /// </summary>
    private const string Tab = "Backpack/Window/MaleTab/";

    // A profile that has gathered the given items on the levels (and seen both backpack tutors).
    private static string Seed(string counts, string more = "")
    {
        // Sets both tutor flags on the single profile at index 0; counts go inside
        // InventoryCounts, and more, which must start with a comma, adds further profile fields
        // after it, so counts "Boots":1 give ..."InventoryCounts":{"Boots":1}}]} and Seed("")
        // leaves InventoryCounts empty.
        return "{\"ActiveProfileIndex\":0,\"Profiles\":[{\"PlayerName\":\"Ann\",\"BoyTutorComplete\":true,\"GirlTutorComplete\":true,"
            + "\"InventoryCounts\":{" + counts + "}" + more + "}]}";
    }

    private static Game Restart(Game game, string scene)
    {
        // Reads the saved profiles before disposing the running game, then starts the given scene
        // from that text, so the new game only knows what the first run left in Game.ProfilesFile.
        string saved = File.ReadAllText(Game.ProfilesFile);
        game.Dispose();
        return new Game(scene, profiles: saved);
    }

    private static string Text(Game game, string path) => game.Get<Text>(path).text;

    /// <summary>
    /// Reads from whichever profile is current at the time of the call, so after Restart it looks
    /// at the new game's profile.
    /// </summary>
    private static Profile.AchievementResult Result(int n) => ProfileManager.GetCurrentProfile().GetAchievementResult("Achievement" + n);

    [Fact]
    public void BackpackOpensOnTheBoyTabClearsTheNewFlagAndShowsEachTutorOnce()
    {
        // No tutor flags are set here, unlike Seed, so both tutors are still due; NewInBackpack
        // starts true so the test can see that opening clears it.
        var game = new Game("Backpack", profiles: "{\"ActiveProfileIndex\":0,\"Profiles\":[{\"PlayerName\":\"Ann\",\"NewInBackpack\":true}]}");
        Assert.True(game.Active("Backpack/Window/MaleTab") && !game.Active("Backpack/Window/FemaleTab"));
        Assert.False(ProfileManager.GetCurrentProfile().NewInBackpack);
        Assert.True(game.Active("Tutors/BoyTutor/Container"));
        game.Do("click Tutors/BoyTutor/Container/OkButton", "click Backpack/Window/FemaleToggle");
        Assert.False(game.Active("Tutors/BoyTutor/Container") || game.Active("Backpack/Window/MaleTab"));
        Assert.True(game.Active("Tutors/GirlTutor/Container") && game.Active("Backpack/Window/FemaleTab"));

        // Closing and reopening goes back to the male tab even though the female tab was the last
        // one shown.
        game.Do("click Backpack/Window/CloseButton", "click Backpack/OpenButton");
        Assert.True(game.Active("Backpack/Window/MaleTab") && !game.Active("Backpack/Window/FemaleTab"));
        // After a restart neither tutor shows on either tab, so seeing both was kept in the saved
        // profile.
        game = Restart(game, "Backpack");
        game.Do("click Backpack/Window/FemaleToggle");
        Assert.False(game.Active("Tutors/BoyTutor/Container") || game.Active("Tutors/GirlTutor/Container"));
        game.Dispose();
    }

    [Fact]
    public void HoveringASlotShowsTheItemNameAndTheInfoOfItsGrade()
    {
        // Boots at grade 2 are also equipped in the first hero slot, so hovering that slot must
        // give the same grade-2 info as hovering the item.
        using var game = new Game("Backpack", profiles: Seed("\"Boots\":1", ",\"InventoryGrades\":{\"Boots\":2},\"EquippedItems\":{\"Boots\":\"MaleTabHeroSlot1\"}"));
        game.Do("hover " + Tab + "Boots");
        Assert.Equal(("Boots", "Workers walk 20% faster."), (Text(game, "Tooltips/Tooltip/Header"), Text(game, "Tooltips/Tooltip/Info")));
        game.Do("leave " + Tab + "Boots", "wait 0.1");
        Assert.False(game.Active("Tooltips/Tooltip"));
        game.Do("hover " + Tab + "Hero/Slot1");
        Assert.Equal("Workers walk 20% faster.", Text(game, "Tooltips/Tooltip/Info"));
        Assert.Equal(("IngredientHerb", "IngredientCrystalInactive"), (game.Get<Image>(Tab + "IngredientHerb/Icon").sprite.name,
            game.Get<Image>(Tab + "IngredientCrystal/Icon").sprite.name));
        game.Do("hover " + Tab + "IngredientHerb");
        Assert.Equal("An ingredient gathered on the levels.", Text(game, "Tooltips/Tooltip/Info"));
    }

    [Fact]
    public void CraftingNeedsEveryIngredientConsumesThemAddsTheItemAndSurvivesARestart()
    {
        // One herb and one crystal: enough for the Boots but not for the Axe or the speed potion,
        // whose craft buttons start disabled.
        var game = new Game("Backpack", profiles: Seed("\"IngredientHerb\":1,\"IngredientCrystal\":1"));
        Assert.False(game.Get<Button>(Tab + "Axe/Craft").interactable);
        Assert.False(game.Get<Button>(Tab + "PotionSpeed/Craft").interactable);
        game.Do("hover " + Tab + "Axe/Craft");
        // The cost tooltip shows a needed count of 2 in red, while only one of each ingredient is
        // held.
        Assert.Equal("2", Text(game, "Tooltips/CostTooltip/Costs/CostRow(Clone)/Count"));
        Assert.Equal(new Color(1f, 0.2f, 0.2f, 1f), game.Get<Text>("Tooltips/CostTooltip/Costs/CostRow(Clone)/Count").color);

        game.Do("click " + Tab + "Boots/Craft");
        // A crafted item hides its Craft button and shows its first star.
        Assert.False(game.Active(Tab + "Boots/Craft"));
        Assert.Equal("Star1", game.Get<Image>(Tab + "Boots/Star").sprite.name);
        // After the restart the Boots craft is seen to have used the one herb and the one crystal:
        // those counts go from 1 and 1 to 0 and 0, while the Boots hold count 1 at grade 1.
        game = Restart(game, "Backpack");
        var profile = ProfileManager.GetCurrentProfile();
        Assert.Equal((1, 1, 0, 0), (profile.GetInventoryItemCount("Boots"), profile.GetInventoryItemGrade("Boots"),
            profile.GetInventoryItemCount("IngredientHerb"), profile.GetInventoryItemCount("IngredientCrystal")));
        Assert.Equal("Boots", game.Get<Image>(Tab + "Boots/Icon").sprite.name);
        game.Dispose();
    }

    [Fact]
    public void CraftAndUpgradeButtonsEnableOnceTheShortIngredientIsGathered()
    {
        // Hat at grade 1 and one herb: neither crafting the speed potion nor upgrading the Hat is
        // possible yet.
        using var game = new Game("Backpack", profiles: Seed("\"Hat\":1,\"IngredientHerb\":1", ",\"InventoryGrades\":{\"Hat\":1}"));
        Assert.False(game.Get<Button>(Tab + "PotionSpeed/Craft").interactable || game.Get<Button>(Tab + "Hat/Upgrade").interactable);
        // As a level's end adds a found herb to the profile.
        ProfileManager.GetCurrentProfile().AddInventoryItem("IngredientHerb", true);
        // The window is closed and reopened before the buttons are read again, so the added herb
        // is seen by a fresh opening.
        game.Do("click Backpack/Window/CloseButton", "click Backpack/OpenButton");
        Assert.True(game.Get<Button>(Tab + "PotionSpeed/Craft").interactable && game.Get<Button>(Tab + "Hat/Upgrade").interactable);
    }

    [Fact]
    public void UpgradingConsumesTheIngredientsRaisesTheGradeAndHidesAtTheTop()
    {
        // Two of each ingredient and both items at grade 1; after the first Boots upgrade too
        // little is left for the Hat, whose Upgrade button turns off.
        var game = new Game("Backpack", profiles: Seed("\"Boots\":1,\"Hat\":1,\"IngredientHerb\":2,\"IngredientCrystal\":2", ",\"InventoryGrades\":{\"Boots\":1,\"Hat\":1}"));
        game.Do("click " + Tab + "Boots/Upgrade");
        Assert.Equal("Star2", game.Get<Image>(Tab + "Boots/Star").sprite.name);
        Assert.False(game.Get<Button>(Tab + "Hat/Upgrade").interactable);
        // The second upgrade takes the Boots to grade 3, and the crystals drop from 2 to 0 over
        // the two upgrades.
        game.Do("click " + Tab + "Boots/Upgrade");

        Assert.Equal(3, ProfileManager.GetCurrentProfile().GetInventoryItemGrade("Boots"));
        Assert.Equal(0, ProfileManager.GetCurrentProfile().GetInventoryItemCount("IngredientCrystal"));
        Assert.Equal("Star3", game.Get<Image>(Tab + "Boots/Star").sprite.name);
        // At grade 3 no further upgrade is offered, so the Upgrade button and its connector are
        // hidden.
        Assert.False(game.Active(Tab + "Boots/Upgrade") || game.Active(Tab + "Boots/Connector"));
        game = Restart(game, "Backpack");
        Assert.Equal("Star3", game.Get<Image>(Tab + "Boots/Star").sprite.name);
        game.Dispose();
    }

    [Fact]
    public void EquippingTakesTheFirstFreeHeroSlotElseReplacesTheFirstAndAClickOnTheSlotUnequips()
    {
        // Four owned items; Boots and Axe fill the two hero slots in the order clicked.
        var game = new Game("Backpack", profiles: Seed("\"Boots\":1,\"Axe\":1,\"Hat\":1,\"PotionSpeed\":1", ",\"InventoryGrades\":{\"Boots\":1,\"Axe\":1,\"Hat\":1}"));
        game.Do("click " + Tab + "Boots", "click " + Tab + "Axe");
        Assert.Equal(("Boots", "Axe"), (game.Get<Image>(Tab + "Hero/Slot1/Icon").sprite.name, game.Get<Image>(Tab + "Hero/Slot2/Icon").sprite.name));
        Assert.False(game.Get<Button>(Tab + "Boots").interactable);
        // Both hero slots are full when the Hat is clicked, so it replaces the Boots in the first
        // slot; the speed potion is then equipped without taking either hero slot, which still
        // hold Hat and Axe.
        game.Do("click " + Tab + "Hat", "click " + Tab + "PotionSpeed");
        var profile = ProfileManager.GetCurrentProfile();
        Assert.Equal(("Hat", "Axe"), (profile.GetEquippedItemType("MaleTabHeroSlot1"), profile.GetEquippedItemType("MaleTabHeroSlot2")));
        Assert.True(!profile.IsItemEquipped("Boots") && profile.IsItemEquipped("PotionSpeed"));
        // The Boots button was disabled while the Boots sat in a slot and is enabled again once
        // they are replaced.
        Assert.True(game.Get<Button>(Tab + "Boots").interactable);

        // Clicking the filled second slot unequips the Axe; after the restart that slot reads as
        // null.
        game.Do("click " + Tab + "Hero/Slot2");
        Assert.False(game.Active(Tab + "Hero/Slot2/Icon"));
        game = Restart(game, "Backpack");
        profile = ProfileManager.GetCurrentProfile();
        Assert.Equal(("Hat", null), (profile.GetEquippedItemType("MaleTabHeroSlot1"), profile.GetEquippedItemType("MaleTabHeroSlot2")));
        Assert.Equal("Hat", game.Get<Image>(Tab + "Hero/Slot1/Icon").sprite.name);
        game.Dispose();
    }

    [Fact]
    public void CraftsAndUpgradesCountOnceEachTowardTheirAchievements()
    {
        // Forty of each ingredient cover every craft and upgrade below; Achievement48 starts at a
        // count of 2, and RuneFire is the only rune held.
        using var game = new Game("Backpack", profiles: Seed("\"IngredientHerb\":40,\"IngredientCrystal\":40,\"RuneFire\":1",
            ",\"AchievementResults\":{\"Achievement48\":{\"CurrentCount\":2}}"));
        game.Do("click Backpack/Window/CloseButton", "click Backpack/OpenButton");
        foreach (string item in new[] { "Boots", "Axe", "Hat" })
        {
            // Crafts then upgrades Boots, Axe and Hat: three crafts and three upgrades, leaving
            // each item at grade 2.
            game.Do("click " + Tab + item + "/Craft", "click " + Tab + item + "/Upgrade");
        }
        // Each of the six actions adds one to both counters: 48 goes 2 + 6 = 8 and 49 goes 0 + 6 =
        // 6, and at 8 the first is not yet complete.
        Assert.Equal((8, 6, false), (Result(48).CurrentCount, Result(49).CurrentCount, Result(48).Complete));
        Assert.True(Result(51).Complete && !Result(52).Complete);
        // Two more upgrades bring 48 to 10 and complete it; Boots and Axe reach grade 3, but with
        // the Hat still at grade 2 achievement 52 stays open, and with one rune 53 stays open even
        // after the wait.
        game.Do("click " + Tab + "Boots/Upgrade", "click " + Tab + "Axe/Upgrade", "wait 1.1");
        Assert.True(Result(48).Complete && !Result(52).Complete && !Result(53).Complete);
        // The Hat's second upgrade puts all three items at grade 3, completing 52, whose popup
        // reads Star collector.
        game.Do("click " + Tab + "Hat/Upgrade");
        Assert.True(Result(52).Complete);
        Assert.Equal("Star collector", Text(game, "Tooltips/AchievementsPopup/Title"));
        Assert.True(ProfileManager.GetCurrentProfile().NewInAchievements);
    }

    [Fact]
    public void OwningEveryRuneEarnsTheRuneMasterASecondAfterOpening()
    {
        // With both runes held, the Rune master result is still open right after opening and
        // completes only once 1.1 seconds have passed.
        using var game = new Game("Backpack", profiles: Seed("\"RuneFire\":1,\"RuneWater\":1"));
        Assert.False(Result(53).Complete);
        game.Do("wait 1.1");
        Assert.True(Result(53).Complete);
        Assert.Equal("Rune master", Text(game, "Tooltips/AchievementsPopup/Title"));
    }

    [Fact]
    public void AchievementsWindowListsEarnedOnesActiveHiddenOnesOnceEarnedAndGrantsTheTables()
    {
        // Only the first wooden table is owned; the using block disposes this game before the
        // second one starts.
        using (var game = new Game("Achievements", profiles: Seed("\"WoodenTable1\":1")))
        {
            game.Do("wait 0.1");
            var titles = Object.FindObjectsOfType<AchieveElement>().Select(e => e.Title.text).ToList();
            // Collector and Rune master are listed although not earned, while Curious stays hidden
            // until it is earned.
            Assert.True(titles.Contains("Collector") && titles.Contains("Rune master") && !titles.Contains("Curious"));
            Assert.False(Result(54).Complete);
            // With only table 1 owned, the second table's token is inactive.
            Assert.False(game.Active("Achievements/Window/Tokens/Token2"));
        }
        // Both tables are owned and achievements 5 and 49 are already complete; opening the window
        // completes 54, shown in the popup as Collector.
        using (var game = new Game("Achievements", profiles: Seed("\"WoodenTable1\":1,\"WoodenTable2\":1",
            ",\"AchievementResults\":{\"Achievement5\":{\"Complete\":true},\"Achievement49\":{\"Complete\":true}}")))
        {
            game.Do("wait 0.1");
            // The popup is itself an AchieveElement, so it is left out before the backgrounds are
            // compared.
            var elements = Object.FindObjectsOfType<AchieveElement>().Where(e => !(e is AchievementsPopup)).ToList();
            Assert.True(Result(54).Complete);
            Assert.Equal("Collector", Text(game, "Tooltips/AchievementsPopup/Title"));
            // Only earned achievements carry the AchievementFrame background; the unearned
            // Apprentice crafter keeps an Inactive icon.
            Assert.Equal(new[] { "Crafter", "Collector", "Curious" }, elements.Where(e => e.Background.sprite.name == "AchievementFrame").Select(e => e.Title.text));
            Assert.Equal("Achievement48Inactive", elements.First(e => e.Title.text == "Apprentice crafter").Icon.sprite.name);
        }
    }

    [Fact]
    public void AWoodenTableTokenOpensItsBiographyAndNextAndPreviousBrowseThem()
    {
        using var game = new Game("Achievements", profiles: Seed("\"WoodenTable1\":1,\"WoodenTable2\":1"));
        game.Do("hover Achievements/Window/Tokens/Token2");
        Assert.Equal("A wooden table. Click it to read its story.", Text(game, "Tooltips/Tooltip/Header"));
        // Token2 opens the second biography; Next moves on and Prev comes back, so the last check
        // reads the shaman's text again.
        game.Do("click Achievements/Window/Tokens/Token2");
        Assert.Equal(("The shaman", "Biography2"), (Text(game, "Achievements/Biography/Title"), game.Get<Image>("Achievements/Biography/Image").sprite.name));
        game.Do("click Achievements/Biography/NextButton");
        Assert.Equal("The chief", Text(game, "Achievements/Biography/Title"));
        game.Do("click Achievements/Biography/PrevButton");
        Assert.Equal("The shaman keeps the old stories on this table.", Text(game, "Achievements/Biography/Text"));
    }

    [Fact]
    public void TheScriptedHintAchievementCompletesPopsUpAndIsSaved()
    {
        // Seed("") leaves InventoryCounts empty, and the hint dialog shows on this first visit.
        var game = new Game("Achievements", profiles: Seed(""));
        Assert.True(game.Active("Achievements/Hint/HintDialog/Container"));
        // A mouse release closes the hint and completes achievement 5, whose popup reads Curious.
        game.Do("mouse 0 0 up", "wait 0.1");
        Assert.False(game.Active("Achievements/Hint/HintDialog/Container"));
        Assert.True(Result(5).Complete && ProfileManager.GetCurrentProfile().NewInAchievements);
        Assert.Equal("Curious", Text(game, "Tooltips/AchievementsPopup/Title"));

        // After the restart the hint stays off and Curious is listed as earned, so both came back
        // from the saved profile.
        game = Restart(game, "Achievements");
        game.Do("wait 0.1");
        Assert.False(game.Active("Achievements/Hint"));
        Assert.Contains(Object.FindObjectsOfType<AchieveElement>(), e => e.Title.text == "Curious" && !(e is AchievementsPopup));
        game.Dispose();
    }

    [Fact]
    public void GalleryShowsTheChosenPictureAndBrowsesBothWaysWithWrapAround()
    {
        using var game = new Game("Extras");
        game.Do("click Extras/Pictures/Picture3", "wait 0.1");
        Assert.Equal(("Picture3", "The old temple."), (game.Get<Image>("Extras/Gallery/Image").sprite.name, Text(game, "Extras/Gallery/Text")));
        // From Picture3, Next wraps round to the text that the last check below expects for
        // Picture1.
        game.Do("click Extras/Gallery/NextButton");
        Assert.Equal("The village at dawn.", Text(game, "Extras/Gallery/Text"));
        // Two Prev clicks from Picture1 go back through Picture3 to Picture2, wrapping the other
        // way.
        game.Do("click Extras/Gallery/PrevButton", "click Extras/Gallery/PrevButton");
        Assert.Equal("Picture2", game.Get<Image>("Extras/Gallery/Image").sprite.name);
        // Closing and then picking Picture1 starts the gallery at the chosen picture, not where
        // browsing stopped.
        game.Do("click Extras/Gallery/CloseButton", "click Extras/Pictures/Picture1");
        Assert.Equal(("Picture1", "The village at dawn."), (game.Get<Image>("Extras/Gallery/Image").sprite.name, Text(game, "Extras/Gallery/Text")));
    }

    [Fact]
    public void MusicWindowPlaysATrackStopsBackToTheMenuMusicAndSavesATrack()
    {
        using var game = new Game("Extras");
        // Name of the clip on the single looping AudioSource; Single fails the test unless there
        // is exactly one.
        string Music() => Object.FindObjectsOfType<AudioSource>().Single(s => s.loop).clip.name;
        game.Do("click Extras/MusicButton", "click Extras/Music/Track2/Play");
        Assert.Equal(("Track2", "Pause"), (Music(), Text(game, "Extras/Music/Track2/Play/Label")));
        // Starting Track1 replaces Track2, whose button goes back to Play.
        game.Do("click Extras/Music/Track1/Play");
        Assert.Equal(("Track1", "Play"), (Music(), Text(game, "Extras/Music/Track2/Play/Label")));
        // Pressing the playing track's button again stops it, and the menu music returns.
        game.Do("click Extras/Music/Track1/Play");
        Assert.Equal(("MainMenuMusic", "Play"), (Music(), Text(game, "Extras/Music/Track1/Play/Label")));
        // Closing the window while Track2 plays brings back the menu music, and reopening shows
        // Track2 as not playing.
        game.Do("click Extras/Music/Track2/Play", "click Extras/Music/CloseButton");
        Assert.Equal("MainMenuMusic", Music());
        game.Do("click Extras/MusicButton");
        Assert.Equal("Play", Text(game, "Extras/Music/Track2/Play/Label"));

        // Saving writes Track2.ogg under Music/Program in the HOME folder, so the check needs HOME
        // to be set; Path.Combine throws on a null part.
        game.Do("click Extras/MusicButton", "click Extras/Music/Track2/Save");
        Assert.True(File.Exists(Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "Music", "Program", "Track2.ogg")));
    }

    [Fact]
    public void WallpaperWindowBrowsesAndSavesTheImageAtTheChosenSize()
    {
        using var game = new Game("Extras");
        // Prev from the opening wallpaper shows Wallpaper2, and Next later comes back to
        // Wallpaper1.
        game.Do("click Extras/WallpapersButton", "wait 0.1", "click Extras/Wallpapers/PrevButton");
        Assert.Equal("Wallpaper2", game.Get<Image>("Extras/Wallpapers/Image").sprite.name);
        // Saving at 1366x768 writes Wallpaper2_1366x768.jpg under Pictures/Program in HOME and
        // disables that size's button for this wallpaper; moving to another wallpaper enables it
        // again.
        game.Do("click Extras/Wallpapers/Save1366x768");
        Assert.True(File.Exists(Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "Pictures", "Program", "Wallpaper2_1366x768.jpg")));
        Assert.False(game.Get<Button>("Extras/Wallpapers/Save1366x768").interactable);
        game.Do("click Extras/Wallpapers/NextButton");
        Assert.Equal("Wallpaper1", game.Get<Image>("Extras/Wallpapers/Image").sprite.name);
        Assert.True(game.Get<Button>("Extras/Wallpapers/Save1366x768").interactable);
    }

    [Fact]
    public void CreditsChangeTheSlideEveryDelayEachTimeTheyAreOpenedAndHearAMouseUp()
    {
        using var game = new Game("Extras");
        // Two visits check that the slide timer starts over each time the credits are opened.
        for (int visit = 0; visit < 2; visit++)
        {
            game.Do("click Extras/CreditsButton", "wait 3");
            Assert.True(game.Active("Credits/Slide1"));
            string[] shown = new string[3];
            for (int i = 0; i < 3; i++)
            {
                game.Do("wait 3");
                // Single makes sure exactly one slide is active at each check; the expected order
                // wraps from Slide3 back to Slide1.
                shown[i] = Enumerable.Range(1, 3).Select(n => "Slide" + n).Single(s => game.Active("Credits/" + s));
            }
            Assert.Equal(new[] { "Slide2", "Slide3", "Slide1" }, shown);
            game.Do("click Credits/ExtrasButton", "wait 0.5");
        }
        // On a third opening, after a mouse click the game's Output text must contain click.
        game.Do("click Extras/CreditsButton", "wait 0.5", "mouse 0 0 click");
        Assert.Contains("click", game.Output.ToString());
    }
}
