using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time, each from an empty profile.
public class MainMenuTests {

    private readonly StringWriter output = new StringWriter();

    public MainMenuTests() {
        File.Delete("PlayerPrefs.txt");
        Application.quitRequested = false;
        Console.SetOut(output);
    }

    private static string[] Buttons(HR_MainMenuHandler menu, string kind) => Enumerable.Range(0, 3).Select(i => MenuScene.Button(menu, kind, i)).ToArray();

    [Fact]
    public void LaunchGrantsTheFirstCarAndLevelAndShowsTheMainMenuAndButtons() {
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("SelectedPlayerCarIndex", 2);

        HR_MainMenuHandler menu = MenuScene.Launch();

        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.Equal(2, menu.carIndex);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SedanOwned"), PlayerPrefs.GetInt("HighwayOwned")));
        Assert.Equal((true, true, true, false), (menu.mainMenu.activeSelf, menu.yourCoin.activeSelf, menu.download.activeSelf, menu.social.activeSelf));
        Assert.Equal(new[] { "Select white", "5000 red locked", "10000 red locked" }, Buttons(menu, "Car"));
        Assert.Equal(new[] { "Select white", "2500 red locked", "7500 red locked" }, Buttons(menu, "Level"));
    }

}
