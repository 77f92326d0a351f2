/*
 * Checks the main menu and pause menu by pressing buttons through the host, then reading the
 * active scene index, Time.timeScale, the quit flag and the UI that Host.Show prints.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayLoadsTheGameScene()
    {
        Play.Game();

        // Scene 1 is the game scene and scene 0 the menu, as the restart and main menu tests also
        // expect.
        Assert.Equal(1, Engine.ActiveScene);
        Assert.NotNull(Object.FindObjectOfType<BuildingManager>());
    }

    [Fact]
    public void CreditsButtonShowsAndHidesTheCredits()
    {
        Host.Start();
        Play.Run("press Credits");
        Assert.Contains("CreditsPanel", Host.Show());

        Play.Run("press Credits");
        Assert.DoesNotContain("CreditsPanel", Host.Show());
    }

    [Fact]
    public void QuitButtonEndsTheProgram()
    {
        Host.Start();
        Play.Run("press Quit");

        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EscapePausesAndResumeOrEscapeGoesOn()
    {
        // Escape stops time completely, and either a second Escape or the Resume button brings it
        // back to 1.
        Play.Game("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PausePanel", Host.Show());

        Play.Run("key Escape");
        Assert.Equal(1f, Time.timeScale);

        Play.Run("key Escape", "press Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PausePanel", Host.Show());
    }

    [Fact]
    public void PauseMenuRestartsGoesToTheMenuAndQuits()
    {
        // Restart must reload the game scene with the placed belt gone, the money back at 1000 and
        // time running.
        Play.Free("press BuildTool", "press ConveyerBelt", "click 0 0", "key Escape", "press Restart", "wait 0.1");
        Assert.Equal(1, Engine.ActiveScene);
        Assert.Null(Play.At<Building>(0, 0));
        Assert.Equal(1000, EconomyManager.instance.m_Money);
        Assert.Equal(1f, Time.timeScale);

        Play.Run("key Escape", "press MainMenu");
        Assert.Equal(0, Engine.ActiveScene);
        Assert.Equal(1f, Time.timeScale);

        Play.Game("key Escape", "press QuitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TooltipToggleSwitchesTheTipsOffAndOn()
    {
        Play.Game();
        Assert.True(Tutorial.Instance.InTutorial);
        Assert.Contains("TipText: text \"Press R", Host.Show());

        // The ToolTips setting only takes effect through the pause panel, so each change is
        // wrapped in Escape presses.
        Play.Run("key Escape", "set ToolTips false", "key Escape");
        Assert.False(Tutorial.Instance.InTutorial);
        Assert.Contains("TipText: text \"\"", Host.Show());

        Play.Run("key Escape", "set ToolTips true", "key Escape");
        Assert.True(Tutorial.Instance.InTutorial);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndTheTextsShowItWhenTheSceneOpens()
    {
        // The shown texts drop the fraction, so -20.5 appears as "-20".
        Play.Game("key Escape", "set MasterVolume -20.5", "set BgmVolume 3", "set SfxVolume -7");
        string _shown = Host.Show();
        Assert.Contains("MasterValue: text \"-20\"", _shown);
        Assert.Contains("BgmValue: text \"3\"", _shown);
        Assert.Contains("SfxValue: text \"-7\"", _shown);

        // After a restart the master text still reads "-20", so the value carries over into the
        // newly opened scene.
        Play.Run("press Restart", "key Escape");
        Assert.Contains("MasterValue: text \"-20\"", Host.Show());
    }
}
