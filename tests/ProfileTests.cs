/*
 * Checks player profiles through the main menu's edit, players and game mode windows, reading
 * results back from ProfileManager, the window texts and the profiles file. The tests cover
 * first-start naming, the Relax and Casual modes, name rules for new and renamed players,
 * switching the active player across a restart, deletion, the player limit and recovery from an
 * unreadable file. AddPlayer replays window clicks, so the players window must already be open.
 */
using System.IO;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
    /// <summary>
    /// Path prefixes of the two windows that most tests address.
    /// </summary>
    private const string Edit = "MainMenu/EditPlayerWindow";
    private const string Players = "MainMenu/PlayersWindow";

    // The first start: a name, then the game mode.
    private static Game NamedGame(string name = "Ann")
    {
        var game = new Game();
        game.Do("type " + Edit + "/PlayerName " + name, "click " + Edit + "/OkButton", "click MainMenu/GameModeWindow/OkButton");
        return game;
    }

    /// <summary>
    /// Needs the players window open, and accepts the game mode window that follows with its
    /// default mode.
    /// </summary>
    private static void AddPlayer(Game game, string name)
    {
        game.Do("click " + Players + "/NewPlayerButton", "type " + Edit + "/PlayerName " + name, "click " + Edit + "/OkButton",
            "click MainMenu/GameModeWindow/OkButton");
    }

    [Fact]
    public void FirstStartNamesTheProfileThenAsksForTheGameMode()
    {
        using var game = new Game();
        Assert.True(game.Active(Edit));
        // On first start Cancel is disabled and OK with an empty name leaves the window open, so a
        // profile cannot be created without a name.
        Assert.False(game.Get<Button>(Edit + "/CancelButton").interactable);
        game.Do("click " + Edit + "/OkButton");
        Assert.True(game.Active(Edit));

        // A valid name closes the edit window, opens the game mode window, shows the welcome text
        // and is written to the profiles file at once.
        game.Do("type " + Edit + "/PlayerName Ann", "click " + Edit + "/OkButton");

        Assert.False(game.Active(Edit));
        Assert.True(game.Active("MainMenu/GameModeWindow"));
        Assert.Equal("Ann", ProfileManager.GetCurrentProfile().PlayerName);
        Assert.Equal("Welcome, Ann!", game.Get<Text>("MainMenu/PlayerName").text);
        Assert.Contains("\"Ann\"", File.ReadAllText(Game.ProfilesFile));
    }

    [Fact]
    public void GameModeWindowStoresRelaxOrCasual()
    {
        using var game = new Game();
        game.Do("type " + Edit + "/PlayerName Ann", "click " + Edit + "/OkButton");
        // Casual is preselected, and choosing Relax stores mode 1, while the next player accepted
        // with the default stores 0.
        Assert.True(game.Get<Toggle>("MainMenu/GameModeWindow/CasualToggle").isOn);

        game.Do("click MainMenu/GameModeWindow/RelaxToggle", "click MainMenu/GameModeWindow/OkButton");

        Assert.Equal(1, ProfileManager.GetCurrentProfile().GameMode);
        Assert.False(game.Active("MainMenu/GameModeWindow"));
        game.Do("click MainMenu/PlayersButton", "click " + Players + "/NewPlayerButton", "type " + Edit + "/PlayerName Bob",
            "click " + Edit + "/OkButton", "click MainMenu/GameModeWindow/OkButton");
        Assert.Equal(0, ProfileManager.GetCurrentProfile().GameMode);
    }

    [Fact]
    public void NewPlayerRefusesEmptyAndTakenNamesAndUnlocksTheFirstLevel()
    {
        using var game = NamedGame();
        game.Do("click MainMenu/PlayersButton", "click " + Players + "/NewPlayerButton");
        var ok = game.Get<Button>(Edit + "/OkButton");
        // A new player starts with an empty name and OK disabled, and the taken name Ann keeps it
        // disabled.
        Assert.Equal("", game.Get<InputField>(Edit + "/PlayerName").text);
        Assert.False(ok.interactable);
        game.Do("type " + Edit + "/PlayerName Ann");
        Assert.False(ok.interactable);

        game.Do("type " + Edit + "/PlayerName Bob", "click " + Edit + "/OkButton");

        // Bob is appended, becomes active at index 1 with 80 level results whose first is
        // unlocked, and fills the Player2 slot.
        Assert.Equal(new[] { "Ann", "Bob" }, ProfileManager.GetProfilesNames());
        Assert.Equal(1, ProfileManager.GetActiveProfileIndex());
        Assert.True(ProfileManager.GetCurrentProfile().GetLevelResults()[0].Unlocked);
        Assert.Equal(80, ProfileManager.GetCurrentProfile().GetLevelResults().Count);
        Assert.True(game.Active("MainMenu/GameModeWindow"));
        Assert.Equal("Bob", game.Get<Text>(Players + "/Player2").text);
    }

    [Fact]
    public void RenameKeepsItsOwnNameButNeverTakesAnother()
    {
        using var game = NamedGame();
        game.Do("click MainMenu/PlayersButton");
        AddPlayer(game, "Bob");
        game.Do("click " + Players + "/EditPlayerButton");
        var ok = game.Get<Button>(Edit + "/OkButton");
        Assert.Equal("Bob", game.Get<InputField>(Edit + "/PlayerName").text);
        // Editing prefills the active player's own name, which is accepted, while another player's
        // name is refused.
        Assert.True(ok.interactable);
        game.Do("type " + Edit + "/PlayerName Ann");
        Assert.False(ok.interactable);
        game.Do("type " + Edit + "/PlayerName Bill", "click " + Edit + "/OkButton");
        Assert.Equal(new[] { "Ann", "Bill" }, ProfileManager.GetProfilesNames());

        // After the rename, Bill counts as taken: a new player typing Bill finds the same OK
        // button disabled.
        game.Do("click " + Players + "/EditPlayerButton", "click " + Edit + "/CancelButton", "click " + Players + "/NewPlayerButton",
            "type " + Edit + "/PlayerName Bill");

        Assert.False(ok.interactable);
    }

    [Fact]
    public void TogglesSwitchTheActivePlayerAndTheNextStartKeepsIt()
    {
        // Not declared with using, because Game.Restart takes this instance and returns the one
        // that is disposed.
        var game = NamedGame();
        game.Do("click MainMenu/PlayersButton");
        AddPlayer(game, "Bob");

        // Clicking Player1 makes Ann active again, and the restart reloads both names and that
        // index without reopening the edit window.
        game.Do("click " + Players + "/Player1", "click " + Players + "/CloseButton");

        Assert.Equal(0, ProfileManager.GetActiveProfileIndex());
        Assert.Equal("Welcome, Ann!", game.Get<Text>("MainMenu/PlayerName").text);
        using var next = Game.Restart(game);
        Assert.False(next.Active(Edit));
        Assert.Equal(new[] { "Ann", "Bob" }, ProfileManager.GetProfilesNames());
        Assert.Equal(0, ProfileManager.GetActiveProfileIndex());
        Assert.Equal("Welcome, Ann!", next.Get<Text>("MainMenu/PlayerName").text);
    }

    [Fact]
    public void DeleteIsRefusedForTheLastPlayerAndRemovesTheCurrentOne()
    {
        using var game = NamedGame();
        game.Do("click MainMenu/PlayersButton");
        // With only Ann, delete is disabled; once Bob is added and current, a confirmed delete
        // removes Bob and disables it again.
        Assert.False(game.Get<Button>(Players + "/DeletePlayerButton").interactable);
        AddPlayer(game, "Bob");
        Assert.True(game.Get<Button>(Players + "/DeletePlayerButton").interactable);

        game.Do("click " + Players + "/DeletePlayerButton", "click MainMenu/DeletePlayerWindow/OkButton");

        Assert.Equal(new[] { "Ann" }, ProfileManager.GetProfilesNames());
        Assert.False(game.Active(Players + "/Player2"));
        Assert.False(game.Get<Button>(Players + "/DeletePlayerButton").interactable);
    }

    [Fact]
    public void NewPlayerIsRefusedOnceEveryPlayerSlotIsTaken()
    {
        using var game = NamedGame();
        game.Do("click MainMenu/PlayersButton");
        // Ann plus B, C and D make four players and still allow another; adding a fifth, E,
        // disables the new player button.
        foreach (string name in new[] { "B", "C", "D" })
        {
            AddPlayer(game, name);
        }
        Assert.True(game.Get<Button>(Players + "/NewPlayerButton").interactable);
        AddPlayer(game, "E");
        Assert.False(game.Get<Button>(Players + "/NewPlayerButton").interactable);
    }

    [Fact]
    public void AnUnreadableProfileFileGivesTheNoticeAndAFreshProfile()
    {
        // Invalid JSON sets the corrupt flag, shows the notice and leaves a profile without a
        // name, and the notice's OK clears the flag.
        using var game = new Game(profiles: "{ not json");
        Assert.True(ProfileManager.CorruptProfile);
        Assert.True(game.Active("MainMenu/ProfileCorruptMessage"));
        Assert.Null(ProfileManager.GetCurrentProfile().PlayerName);

        game.Do("click MainMenu/ProfileCorruptMessage/OkButton");

        Assert.False(ProfileManager.CorruptProfile);
        Assert.False(game.Active("MainMenu/ProfileCorruptMessage"));
    }
}
