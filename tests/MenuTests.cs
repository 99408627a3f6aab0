/*
 * Drives the menu scenes through scripted type, click and wait commands and checks what they
 * change on screen, in audio and in the saved profile. It covers the boot path from splash to main
 * menu, options that apply only when the players window closes, the slider click sound, the
 * more-games list with and without its file, and the exit confirmation. Most tests start from
 * NamedGame so the first-start windows are already passed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Gets past the first-start windows by naming the profile Ann and accepting the game mode, so
    /// later clicks reach the main menu.
    /// </summary>
    private static Game NamedGame()
    {
        var game = new Game();
        game.Do("type MainMenu/EditPlayerWindow/PlayerName Ann", "click MainMenu/EditPlayerWindow/OkButton",
            "click MainMenu/GameModeWindow/OkButton");
        return game;
    }

    [Fact]
    public void BootSizesTheWindowThenSplashLeadsToTheMainMenu()
    {
        // From the Boot scene, one second reaches Splash with a 1365 by 768 window and no
        // preloader yet.
        using var game = new Game("Boot");
        game.Do("wait 1");
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Assert.Equal((1365, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.False(game.Active("Preloader(Clone)"));

        // Continue shows the preloader, and two seconds later Main is active, no Splash object
        // remains and the first-start edit window is open.
        game.Do("click Splash/Continue");
        Assert.True(game.Active("Preloader(Clone)"));
        game.Do("wait 2");

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.False(game.Active("Preloader(Clone)"));
        Assert.Null(Host.Find("Splash"));
        Assert.True(game.Active("MainMenu/EditPlayerWindow"));
    }

    [Fact]
    public void ClosingThePlayersWindowAppliesTheOptions()
    {
        using var game = new Game("Boot");
        game.Do("wait 1", "click Splash/Continue", "wait 2", "type MainMenu/EditPlayerWindow/PlayerName Ann",
            "click MainMenu/EditPlayerWindow/OkButton", "click MainMenu/GameModeWindow/OkButton");
        var music = AudioManager.Instance.GetComponent<AudioSource>();
        Assert.Equal(("MainMenuMusic", true, 1f), (music.clip.name, music.isPlaying, music.volume));
        // These changes are only staged, so the music volume stays at 1 until the window closes.
        game.Do("click MainMenu/OptionsButton", "type MainMenu/PlayersWindow/Options/MusicSlider 0.25",
            "click MainMenu/PlayersWindow/Options/FullscreenToggle", "click MainMenu/PlayersWindow/Options/ShowTutorToggle");
        Assert.Equal(1f, music.volume);

        // Closing applies everything at once: a volume of 0.25, a 1920 by 1080 fullscreen window,
        // ShowTutor false after one toggle click, and the volume written to the profiles file.
        game.Do("click MainMenu/PlayersWindow/CloseButton", "wait 1");

        Assert.Equal(0.25f, music.volume);
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal("DefaultCursor", Cursor.current.name);
        var profile = ProfileManager.GetCurrentProfile();
        Assert.Equal((0.25f, true, false), (profile.MusicVolume, profile.Fullscreen, profile.ShowTutor));
        Assert.Contains("\"MusicVolume\": 0.25", File.ReadAllText(Game.ProfilesFile));
    }

    [Fact]
    public void ASliderClickPlaysTheClickSoundOnce()
    {
        using var game = NamedGame();
        game.Do("click MainMenu/OptionsButton", "click MainMenu/PlayersWindow/Options/SoundSlider");
        // Picks the audio source holding the SliderClick clip, whose clip is expected to be
        // cleared after 1.2 seconds rather than repeated.
        var sound = System.Array.Find(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "SliderClick");
        Assert.True(sound.isPlaying);
        game.Do("wait 1.2");
        Assert.Null(sound.clip);
    }

    [Fact]
    public void MoreGamesOpensTheAddressOfTheChosenLine()
    {
        using var game = NamedGame();
        // The address is read from the game's captured output, where opening it is recorded as an
        // OpenURL line.
        game.Do("click MainMenu/MoreGamesButton", "click MainMenu/MoreGames/Game2");
        Assert.Contains("OpenURL: https://example.com/games/second", game.Output.ToString());
    }

    [Fact]
    public void MoreGamesIsDisabledWithoutItsFile()
    {
        // Copies only the Resources and English localization files into a temporary data folder,
        // so the more-games file is absent there.
        string assets = Directory.CreateTempSubdirectory("assets").FullName;
        foreach (string dir in new[] { "Resources", "StreamingAssets/Localization/English" })
        {
            Directory.CreateDirectory(Path.Combine(assets, dir));
            foreach (string file in Directory.GetFiles(Path.Combine(Game.Root, "src", "Assets", dir)))
            {
                File.Copy(file, Path.Combine(assets, dir, Path.GetFileName(file)));
            }
        }
        using var game = new Game(dataPath: assets);
        Assert.False(game.Get<Button>("MainMenu/MoreGamesButton").interactable);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        using var game = NamedGame();
        // Exit first swaps the players window for a confirmation, and quitting is requested only
        // after Yes.
        game.Do("click MainMenu/ExitButton");
        Assert.True(game.Active("MainMenu/ExitGameWindow") && !game.Active("MainMenu/PlayersWindow"));
        Assert.False(Host.QuitRequested);
        game.Do("click MainMenu/ExitGameWindow/YesButton");
        Assert.True(Host.QuitRequested);
    }
}
