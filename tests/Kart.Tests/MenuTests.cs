/*
 * Tests the login scene (level 0) and the menu scene (level 1). The stored playerID decides
 * whether login is skipped and whether the menu shows a registration window or the game menu. Menu
 * items turn green on hover, and on click they write trackMode, trackID, trackDirection or
 * kartClass to PlayerPrefs and reveal the next group; Start then loads the chosen track's level.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void J1_LoginScreenSkipsToTheMenuForAStoredPlayer()
    {
        // Player 7 is sent on to the menu within one more frame, while player 1, the ID that Skip
        // gives the anonymous player, is still on the login scene after the start frame.
        Load(0, 7);
        Run("wait 0.02");
        Assert.Equal(1, Application.loadedLevel);
        Load(0, 1);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void J6_MenuShowsTheRegistrationWindowOrTheGameMenu()
    {
        Load(1, 0);
        Assert.Contains("gui window \"CASUAL KARTING DRIVER REGISTRATION FORM\"", Run("wait 0.02", "show"));
        // The game menu is not created while the registration window shows.
        Assert.Null(GameObject.Find("GameMenu(Clone)"));
        Load(1, 7);
        string shown = Run("show");
        Assert.Contains("mesh Practice \"Practice\" white", shown);
        Assert.DoesNotContain("REGISTRATION FORM", shown);
        Assert.NotNull(GameObject.Find("Stone(Clone)"));
        Assert.Equal(new Vector3(-3, 0, 6).ToString(), GameObject.Find("KartA(Clone)").transform.position.ToString());
    }

    [Fact]
    public void J9_SkipAsAnonymous()
    {
        Load(1, 0);
        // Skipping stores the anonymous player as ID 1, and the logout item then asks the player
        // to register instead.
        Run("press Skip >>");
        Assert.Equal("Anonymous", PlayerPrefs.GetString("playerName"));
        Assert.Equal(1, PlayerPrefs.GetInt("playerID"));
        string shown = Run("wait 0.02", "show");
        Assert.Contains("mesh Player \"Anonymous\" yellow", shown);
        Assert.Contains("mesh Logout \"please register\" white", shown);
    }

    [Fact]
    public void J10_MenuItemsChooseTrackModeAndClassAndStartLoadsTheTrack()
    {
        Load(1, 7);
        Assert.Contains("mesh Practice \"Practice\" green", Run("hover Practice", "show"));
        string shown = Run("hover Demo", "show");
        Assert.Contains("mesh Practice \"Practice\" white", shown);
        Assert.Contains("mesh Demo \"Demo\" green", shown);
        Assert.DoesNotContain("mesh Sepang", shown);
        // Choosing a mode hides the mode items and shows the tracks.
        shown = Run("click Practice", "show");
        Assert.Equal(2, PlayerPrefs.GetInt("trackMode"));
        Assert.DoesNotContain("mesh Practice", shown);
        Assert.Contains("mesh Fazenda", shown);
        Run("click Fazenda");
        // Fazenda stores track 3 with direction 1, and Start then loads level 4; ShahAlam below
        // stores track 2 and loads level 3, one above the track ID in both cases.
        Assert.Equal(3, PlayerPrefs.GetInt("trackID"));
        Assert.Equal(1, PlayerPrefs.GetInt("trackDirection"));
        shown = Run("click Pro", "show");
        Assert.Equal(3, PlayerPrefs.GetInt("kartClass"));
        Assert.Contains("mesh Start", shown);
        Assert.DoesNotContain("mesh Beginner", shown);
        Run("click Start");
        Assert.Equal(4, Application.loadedLevel);
    }

    [Fact]
    public void J10_TrackItemsStoreTrackAndDirection()
    {
        Load(1, 7);
        Run("click Sepang");
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("trackID"), PlayerPrefs.GetInt("trackDirection")));
        Run("click ShahAlam", "click Demo", "click Beginner", "click Start");
        Assert.Equal((2, 1, 1, 1), (PlayerPrefs.GetInt("trackID"), PlayerPrefs.GetInt("trackDirection"), PlayerPrefs.GetInt("trackMode"), PlayerPrefs.GetInt("kartClass")));
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void J10_StartWithoutATrackLoadsNothing()
    {
        Load(1, 7);
        Run("click Start");
        // Without a track, Start loads nothing and the menu's setup object stays in the scene.
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("MenuSetup"));
    }

    [Fact]
    public void J11_LogoutQuitMainMenuAndRestart()
    {
        Load(1, 7);
        Assert.Contains("REGISTRATION FORM", Run("click Logout", "wait 0.02", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("playerID"));
        Assert.Equal("", PlayerPrefs.GetString("playerName"));
        Load(1, 7);
        Run("click Quit");
        Assert.True(Host.QuitRequested);
        Load(1, 7);
        Run("click MainMenu");
        Assert.Equal(0, Application.loadedLevel);
        Load(1, 7);
        GameObject menu = GameObject.Find("GameMenu(Clone)");
        Run("click Restart");
        Assert.Equal(1, Application.loadedLevel);
        // A UnityEngine.Object converts to false once it is destroyed, so this checks that Restart
        // removed the old menu.
        Assert.False(menu);
    }

    [Fact]
    public void J12_PanelsAndLabels()
    {
        Load(1, 7);
        string shown = Run("show");
        Assert.Contains("mesh Title \"Title\" green", shown);
        Assert.Contains("mesh Player \"Ayrton\" yellow", shown);
        Assert.Contains("mesh Logout \"logout or change user\" white", shown);
        Assert.Contains("mesh Quit \"Quit\" white", shown);
        foreach (string hidden in new[] { "Sepang", "ShahAlam", "Fazenda", "Beginner", "Pro", "Start" })
            Assert.DoesNotContain("mesh " + hidden + " ", shown);
    }
}
