/*
 * Tests the main-menu handler end to end through MenuScene: a test launches the scene, calls
 * handler methods or runs frames, then checks the saved profile, the panels listed on the screen
 * line, button texts and the service lines printed to the captured console. The constructor clears
 * the profile and the static flags before each test. Tests that change the shared resource assets
 * undo the change in finally blocks, because those assets are loaded once per process and later
 * tests would otherwise see the change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time, each from an empty profile; the services are
// observed through the lines the stand-ins print.
public class MainMenuTests {

    /// <summary>
    /// Receives every console line from the constructor onward, so Lines can check which service
    /// calls happened and in what order.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit creates a new instance for every test, so this reset runs before each one.
    /// </summary>
    public MainMenuTests() {
        // With no profile file every GetInt returns its default, so balances and owned flags start
        // at 0; File.Delete does nothing when the file is absent.
        File.Delete("PlayerPrefs.txt");
        // A quit left over from an earlier test would let the quit assertions pass without any
        // quit.
        Application.quitRequested = false;
        // Puts back the ad settings that ASkippedVideoOrNoAdReadyAddsNothing changes: an ad is
        // ready and the video is fully watched.
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        // Set before any launch so that lines printed during Awake and Start are captured too.
        Console.SetOut(output);
    }

    /// <summary>
    /// Keeps the captured lines that start with prefix, in print order; for example Social.Show
    /// matches Social.ShowLeaderboardUI and Social.ShowAchievementsUI but not Social.ReportScore.
    /// </summary>
    private string[] Lines(string prefix) => output.ToString().Split(Environment.NewLine).Where(line => line.StartsWith(prefix)).ToArray();

    /// <summary>
    /// Screen joins its parts with " | ", so part 1 is the visible-panel list, such as "open:
    /// mainMenu yourCoin download".
    /// </summary>
    private static string Open(HR_MainMenuHandler menu) => MenuScene.Screen(menu).Split(" | ")[1];

    /// <summary>
    /// Balance, the item's Owned flag (0 if never set), and whether NoMoney and Success show,
    /// compared as one tuple after each purchase attempt.
    /// </summary>
    private static (int, int, bool, bool) Purchase(HR_MainMenuHandler menu, string name) =>
        (PlayerPrefs.GetInt("Currency"), PlayerPrefs.GetInt(name + "Owned"), menu.NoMoney.activeSelf, menu.Success.activeSelf);

    [Fact]
    public void LaunchGrantsTheFirstCarAndLevelAndShowsTheMainMenuAndButtons() {
        // A paused, muted start and a saved selection of car 2, which the profile already owns,
        // show that launch restores time scale and volume and keeps the saved index.
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("SelectedPlayerCarIndex", 2);
        PlayerPrefs.SetInt("PickupOwned", 1);

        HR_MainMenuHandler menu = MenuScene.Launch();

        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.Equal(2, menu.carIndex);
        // The first car and level become owned even though the profile began empty.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SedanOwned"), PlayerPrefs.GetInt("HighwayOwned")));
        Assert.Equal("open: mainMenu yourCoin download", Open(menu));
        // Owned cars read Select on white; the others show their price on red with the lock shown.
        // Pickup counts as owned through the PickupOwned value set above.
        Assert.Equal(new[] { "Select white", "5000 red locked", "Select white" }, MenuScene.Buttons(menu, "Car"));
        // The level prices 2500 and 7500 are the ones MenuScene.Load gives Desert and Night.
        Assert.Equal(new[] { "Select white", "2500 red locked", "7500 red locked" }, MenuScene.Buttons(menu, "Level"));
    }

    [Fact]
    public void ACarThatTheCarListMarksUnlockedShowsSelectAndIsSelectedWithoutBuying() {
        // Marked unlocked in the shared car list, so car 1 counts as owned without any PlayerPrefs
        // entry.
        HR_PlayerCars.Instance.cars[1].unlocked = true;
        try {
            HR_MainMenuHandler menu = MenuScene.Launch();
            Assert.Equal("Select white", MenuScene.Button(menu, "Car", 1));
            PlayerPrefs.SetInt("Currency", 5000);
            menu.SelectCar(1);
            // The balance staying at 5000 shows that selecting an unlocked car charges nothing.
            Assert.Equal((1, 5000, "open: sceneSelectionMenu yourCoin download social"), (PlayerPrefs.GetInt("SelectedPlayerCarIndex"), PlayerPrefs.GetInt("Currency"), Open(menu)));
        }
        finally { HR_PlayerCars.Instance.cars[1].unlocked = false; }
    }

    [Fact]
    public void LaunchPlaysAMainMenuClipOnALoopingSoundtrack() {
        // GetComponentInChildren searches the handler's GameObject and then its children depth
        // first, so a soundtrack anywhere below it is found.
        AudioSource soundtrack = MenuScene.Launch().gameObject.GetComponentInChildren<AudioSource>();
        Assert.Equal(("Main Menu Soundtrack", true, true, 1f), (soundtrack.name, soundtrack.loop, soundtrack.isPlaying, soundtrack.volume));
        Assert.Contains(soundtrack.clip, HR_HighwayRacerProperties.Instance.mainMenuClips);
    }

    [Fact]
    public void WithoutMainMenuClipsNoSoundtrackPlays() {
        AudioClip[] clips = HR_HighwayRacerProperties.Instance.mainMenuClips;
        // An empty clip array; the original array goes back in finally so later tests still have
        // clips.
        HR_HighwayRacerProperties.Instance.mainMenuClips = new AudioClip[0];
        try { Assert.Null(MenuScene.Launch().gameObject.GetComponentInChildren<AudioSource>()); }
        finally { HR_HighwayRacerProperties.Instance.mainMenuClips = clips; }
    }

    [Fact]
    public void TestMoneySetsTheBalanceAtLaunch() {
        // A saved balance of 5 shows that the test flag replaces the balance rather than adding to
        // it.
        PlayerPrefs.SetInt("Currency", 5);
        HR_HighwayRacerProperties.Instance._1MMoneyForTesting = true;
        try { Assert.Equal("1000000", MenuScene.Launch().currency.text); }
        finally { HR_HighwayRacerProperties.Instance._1MMoneyForTesting = false; }
    }

    [Fact]
    public void LaunchSignsInAndReportsEachBestScoreOfTenOrMore() {
        // Nine is left out while 10 and 300 are reported, and the unset bomb score stays 0;
        // achievement lines are filtered out below because this test checks only leaderboard
        // reports.
        PlayerPrefs.SetInt("bestScoreOneWay", 10);
        PlayerPrefs.SetInt("bestScoreTwoWay", 9);
        PlayerPrefs.SetInt("bestScoreTimeAttack", 300);
        MenuScene.Launch();
        Assert.Equal(new[] { "PlayGamesPlatform.Activate" }, Lines("PlayGames"));
        Assert.Equal(new[] { "Social.localUser.Authenticate", "Social.ReportScore 10 LEADERBOARD_ID_ONE_WAY", "Social.ReportScore 300 LEADERBOARD_ID_TIME_ATTACK" },
            Lines("Social").Where(line => !line.StartsWith("Social.ReportProgress")));
    }

    [Fact]
    public void EachAchievementThresholdPassedReportsOneAchievement() {
        // For these scores the test expects six achievements in this order, two one-way, three
        // two-way and one time-attack, each reported at progress 100.
        PlayerPrefs.SetInt("bestScoreOneWay", 25000);
        PlayerPrefs.SetInt("bestScoreTwoWay", 50000);
        PlayerPrefs.SetInt("bestScoreTimeAttack", 5999);
        MenuScene.Launch();
        Assert.Equal(new[] { "ONE_WAY_1", "ONE_WAY_2", "TWO_WAY_1", "TWO_WAY_2", "TWO_WAY_3", "TIME_ATTACK_1" }.Select(id => $"Social.ReportProgress ACHIEVEMENT_ID_{id} 100"),
            Lines("Social.ReportProgress"));
    }

    [Fact]
    public void EveryFrameShowsTheBalanceAndEscapeQuitsOnlyFromTheMainMenu() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // Set after launch, so "42" on screen proves that Update rereads the balance in every
        // frame.
        PlayerPrefs.SetInt("Currency", 42);
        menu.EnableMenu(menu.optionsMenu);
        // Escape while the options menu is open must not quit.
        MenuScene.Frame(menu, KeyCode.Escape);
        Assert.Equal(("42", false), (menu.currency.text, Application.quitRequested));
        menu.EnableMenu(menu.mainMenu);
        MenuScene.Frame(menu, KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BuyCarTakesThePriceOnlyWhenTheBalanceCoversIt() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // One below the price of 5000: the balance and owned flag stay untouched and NoMoney
        // shows.
        PlayerPrefs.SetInt("Currency", 4999);
        menu.BuyCar(1);
        Assert.Equal((4999, 0, true, false), Purchase(menu, "Coupe"));
        // Exactly the price: the balance drops to 0, the car becomes owned and Success shows
        // instead of NoMoney.
        PlayerPrefs.SetInt("Currency", 5000);
        menu.BuyCar(1);
        Assert.Equal((0, 1, false, true), Purchase(menu, "Coupe"));
    }

    [Fact]
    public void BuyLevelTakesTheLevelsPriceOnlyWhenTheBalanceCoversIt() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // The same checks for the Desert level, whose price of 2500 comes from MenuScene.Load.
        PlayerPrefs.SetInt("Currency", 2499);
        menu.BuyLevel(1);
        Assert.Equal((2499, 0, true, false), Purchase(menu, "Desert"));
        PlayerPrefs.SetInt("Currency", 2500);
        menu.BuyLevel(1);
        Assert.Equal((0, 1, false, true), Purchase(menu, "Desert"));
    }

    [Fact]
    public void SelectCarBuysAnUnownedCarThenSavesTheOwnedOneAndOpensTheSceneMenu() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        PlayerPrefs.SetInt("Currency", 5000);
        // The first call on an unowned car only buys it: the saved index stays 0 and the main menu
        // still shows.
        menu.SelectCar(1);
        Assert.Equal(("Select white", 0, true), (MenuScene.Button(menu, "Car", 1), PlayerPrefs.GetInt("SelectedPlayerCarIndex"), menu.mainMenu.activeSelf));
        // Now that the car is owned it is saved and the scene menu opens; Success from the
        // purchase is still showing.
        menu.SelectCar(1);
        Assert.Equal((1, "open: sceneSelectionMenu yourCoin download social Success"), (PlayerPrefs.GetInt("SelectedPlayerCarIndex"), Open(menu)));
    }

    [Fact]
    public void SelectSceneBuysAnUnownedLevelThenSavesTheOwnedOneAndOpensTheModeMenu() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        PlayerPrefs.SetInt("Currency", 7500);
        PlayerPrefs.SetInt("bestScoreOneWay", 123);
        // Buys the Night level for 7500; the saved level index stays 0.
        menu.SelectScene(2);
        Assert.Equal(("Select white", 0), (MenuScene.Button(menu, "Level", 2), PlayerPrefs.GetInt("SelectedLevelIndex")));
        // The second call saves 3, one more than index 2, opens the mode menu and fills the
        // one-way best-score panel with the saved 123.
        menu.SelectScene(2);
        Assert.Equal((3, "open: modsSelectionMenu download social Success", "123"),
            (PlayerPrefs.GetInt("SelectedLevelIndex"), Open(menu), menu.bestScoreOneWay.GetComponentInChildren<Text>().text));
    }

    [Fact]
    public void SelectModeOpensTheLoadingScreenLoadsTheSavedLevelOrOneAndSavesTheMode() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // With no level saved, the load prints scene 1; after 3 is saved it prints scene 3.
        menu.SelectMode(2);
        Assert.Equal(("open: loadingScreen", 2), (Open(menu), PlayerPrefs.GetInt("SelectedModeIndex")));
        PlayerPrefs.SetInt("SelectedLevelIndex", 3);
        // Returns to the main menu so that the second selection does not start from the loading
        // screen.
        menu.EnableMenu(menu.mainMenu);
        menu.SelectMode(0);
        Assert.Equal(new[] { "SceneManager.LoadScene 1", "SceneManager.LoadScene 3" }, Lines("SceneManager"));
    }

    [Fact]
    public void EnableMenuShowsOnlyThatMenuWithItsOverlaysAndClosesTheOpenOne() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // Run in order: opening carSelectionMenu while it is already open closes it and leaves the
        // overlays, optionsMenu hides every overlay, and modsSelectionMenu keeps every overlay
        // except yourCoin.
        foreach ((GameObject open, string shown) in new[] {
            (menu.carSelectionMenu, "open: carSelectionMenu yourCoin download social"),
            (menu.carSelectionMenu, "open: yourCoin download social"),
            (menu.optionsMenu, "open: optionsMenu"),
            (menu.sceneSelectionMenu, "open: sceneSelectionMenu yourCoin download social"),
            (menu.modsSelectionMenu, "open: modsSelectionMenu download social") }) {
            menu.EnableMenu(open);
            Assert.Equal(shown, Open(menu));
        }
    }

    [Fact]
    public void AFullyWatchedVideoAddsFiveHundredCoins() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // With the defaults set in the constructor the ad is ready and finishes, so the balance
        // goes from 0 to 500.
        menu.GetFreeCoin();
        Assert.Equal((500, true), (PlayerPrefs.GetInt("Currency"), menu.VideoReward.activeSelf));
    }

    [Fact]
    public void ASkippedVideoOrNoAdReadyAddsNothing() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // A skipped video pays nothing; with no ad ready Show is never reached, so exactly one
        // Show line appears.
        Advertisement.result = ShowResult.Skipped;
        menu.GetFreeCoin();
        Advertisement.ready = false;
        menu.GetFreeCoin();
        Assert.Equal((0, false), (PlayerPrefs.GetInt("Currency"), menu.VideoReward.activeSelf));
        Assert.Equal(new[] { "Advertisement.Show rewardedVideo Skipped" }, Lines("Advertisement.Show"));
    }

    [Fact]
    public void ARewardAddsTheAmountAndLogsOnlyAShareOrADownload() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // 20000 logs FacebookShare and 10000 logs DownloadApp, each with the balance after adding
        // (20000, then 30000); 5 is added with no event, giving 30005.
        menu.ShowSuccessPanel(20000);
        Assert.Equal(("+20000$", true), (menu.SuccessMoney.text, menu.Success.activeSelf));
        menu.ShowSuccessPanel(10000);
        menu.ShowSuccessPanel(5);
        Assert.Equal(30005, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(new[] { "Analytics.CustomEvent FacebookShare Currency=20000", "Analytics.CustomEvent DownloadApp Currency=30000" }, Lines("Analytics"));
    }

    [Fact]
    public void TheLeaderboardAndAchievementButtonsOpenTheirScreens() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // Each button prints one service line.
        menu.ShowLeaderboard();
        menu.ShowAchievement();
        Assert.Equal(new[] { "Social.ShowLeaderboardUI", "Social.ShowAchievementsUI" }, Lines("Social.Show"));
    }

    [Fact]
    public void BestScoresShowsEachModesBestInItsPanel() {
        HR_MainMenuHandler menu = MenuScene.Launch();
        // Saved after launch, so BestScores must read the profile when it is called; the time-left
        // panel shows the bestScoreTimeAttack value.
        PlayerPrefs.SetInt("bestScoreOneWay", 1);
        PlayerPrefs.SetInt("bestScoreTwoWay", 2);
        PlayerPrefs.SetInt("bestScoreTimeAttack", 3);
        PlayerPrefs.SetInt("bestScoreBomb", 4);
        menu.BestScores();
        Assert.Equal(new[] { "1", "2", "3", "4" },
            MenuScene.BestScorePanels(menu).Select(panel => panel.GetComponentInChildren<Text>().text));
    }

    [Fact]
    public void QuitGameQuits() {
        // The flag is set only by Application.Quit or directly by tests, so it shows that QuitGame
        // reached Application.Quit.
        MenuScene.Launch().QuitGame();
        Assert.True(Application.quitRequested);
    }

}
