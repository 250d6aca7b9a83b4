/*
 * Checks the menu scene's buttons and the level's pause, Next button and start-up toggles. It
 * calls the UImenu methods the buttons use and reads the stub's cursor and time-scale globals.
 * Each test begins in the level; menu tests load Menu on top and step once so its objects start.
 */
using UnityEngine;
using Xunit;

public class MenuTests : LevelTest
{
    [Fact]
    public void MainMenuKeepsTheCursorFreeAndItsButtonsLoadTheirScenes()
    {
        // With no save, StartGame goes to scene 1.
        Host.ClearSaves();
        Host.Load("Menu");
        Host.Step();
        // Escape in the menu does not pause: the cursor stays free and time keeps running.
        Press(KeyCode.Escape);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(1f, Time.timeScale);
        var menu = Find<UImenu>();
        menu.StartGame();
        Assert.Equal("1", Host.loadedScene);
        menu.Exit();
        Assert.Equal("0", Host.loadedScene);
        menu.StartNEWGame();
        Assert.Equal("1", Host.loadedScene);
        menu.Tik();
        Assert.True(Named("Dev panel").activeSelf);
        menu.ExitGame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void LanguageButtonsSetTheLanguageAndTheUiShown()
    {
        Host.Load("Menu");
        Host.Step();
        var menu = Find<UImenu>();
        menu.SetEN();
        Assert.Equal("EN", GameManager.LANGUAGE);
        Assert.False(Named("Buttons RU").activeSelf);
        Assert.True(Named("Buttons EN").activeSelf);
        // The language survives reloading the menu, which comes back showing the English buttons.
        Host.Load("Menu");
        Host.Step();
        Assert.False(Named("Buttons RU").activeSelf);
        Assert.True(Named("Buttons EN").activeSelf);
        // Fetched again after the reload, since the menu object from before the reload is not
        // reused.
        menu = Find<UImenu>();
        menu.SetRU();
        Assert.Equal("RU", GameManager.LANGUAGE);
        Assert.True(Named("Buttons RU").activeSelf);
        Assert.False(Named("Buttons EN").activeSelf);
    }

    [Fact]
    public void EscPausesAndEscOrResumeGoesOn()
    {
        Host.Step();
        Assert.False(Cursor.visible);
        Press(KeyCode.Escape);
        Assert.True(Named("Pause panel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        // With timeScale 0 the stub's deltaTime is 0, so ten frames of W leave the player at z =
        // 0.
        Hold(10, KeyCode.W);
        Assert.Equal(0f, player.transform.position.z);
        Press(KeyCode.Escape);
        Assert.False(Named("Pause panel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Paused again, this time left through the Resume button.
        Press(KeyCode.Escape);
        Find<UImenu>().Resume();
        Assert.False(Named("Pause panel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NextButtonFreesTheCursorWhenItAppearsAndLoadsItsScene()
    {
        Host.Step();
        Named("Next button").SetActive(true);
        // The cursor is freed on the step after the button appears.
        Host.Step();
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Find<ButtonSpawnAndPerexod>().next();
        Host.Step();
        Assert.Equal("Menu", Host.loadedScene);
        Assert.NotNull(Find<UImenu>());
        Assert.Null(Find<UImenu>().menu);
    }

    [Fact]
    public void ActiveObjectShowsOneObjectAndDestroysAnother()
    {
        Host.Step();
        // After the first step the goal hint is shown and the loading screen is gone from the
        // scene.
        Assert.True(Named("Goal hint").activeSelf);
        Assert.DoesNotContain(Host.objects, g => g.name == "Loading screen");
    }
}
