/*
 * Drives the game across scenes: the menu's Play button loads the level behind a loading bar,
 * Repeat reloads the level, loadNextLevel returns to the menu and Exit sets Engine.quit; the last
 * test runs Program.Main and expects exit code 0. The menu's LevelManager is expected to outlive
 * each load.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LevelTest;

public class LevelFlowTests
{
    [Fact]
    public void MenuLoadsTheLevelWhoseGameOverButtonsRepeatAndExit()
    {
        Engine.Reset();
        Engine.AddScene("MainMenu", Scenes.MainMenu);
        Engine.AddScene("Level", Scenes.Level);
        Engine.LoadScene(0);
        Engine.Frame();
        LevelManager first = LevelManager.Instance;
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Output is captured to check the logged scene names; the writer is put back in finally so
        // a failing check does not leave Console redirected.
        Console.SetOut(log);
        try
        {
            Find<Button>("Play").onClick.Invoke();
            Engine.Run(2f / 60);
            Assert.True(Engine.Find("LoadingBar").activeSelf);
            Assert.Equal(0.25f, Find<Slider>("LoadingBar").value);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.StartsWith("MainMenu\nLevel\n", log.ToString().Replace("\r", ""));

        Assert.True(Engine.Run(1, () => SceneManager.GetActiveScene().buildIndex == 1));
        Engine.Frame();
        Assert.False(Engine.Find("GameOverScreen").activeSelf);
        var manager = Find<Manager>("Manager");
        Find<Button>("Repeat").onClick.Invoke();
        // The old Manager compares equal to null once Repeat's reload has replaced the scene.
        Assert.True(Engine.Run(1, () => manager == null));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Find<Manager>("Manager"));

        Engine.Frame();
        first.StartCoroutine(first.loadNextLevel());
        Assert.True(Engine.Run(1, () => SceneManager.GetActiveScene().buildIndex == 0));
        Engine.Frame();
        Assert.Same(first, LevelManager.Instance);
        Assert.True(first);

        Engine.LoadScene(1);
        Engine.Frame();
        Find<Button>("Exit").onClick.Invoke();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ExampleClosesTheCircuitAndWinsTheLevel()
    {
        Engine.Reset();
        Assert.Equal(0, Program.Main());
    }
}
