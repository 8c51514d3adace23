/*
 * Drives the racing game's main menu. It shows one menu panel at a time and lets the player buy
 * and pick a car, then a level, then a mode, then loads the chosen scene. All progress lives in
 * PlayerPrefs: the coin balance under "Currency", ownership under each car or level name plus
 * "Owned", and the chosen car, level and mode indices. Coins are added by rewarded ads and
 * ShowSuccessPanel and spent by BuyCar and BuyLevel. On start it activates Google Play Games,
 * signs in if needed, and reports stored best scores to leaderboards and achievements.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// The cars and levels arrays must hold at least three entries each, since the buy buttons read
/// indices 0 to 2 directly.
/// </summary>
public class HR_MainMenuHandler : MonoBehaviour {

    /// <summary>
    /// Index of the last selected car, loaded from "SelectedPlayerCarIndex" in Awake with 0 as
    /// default; SelectCar writes that pref but does not update this field.
    /// </summary>
    [HideInInspector] public int carIndex = 0;

    [Header("Cars")]
    public GameObject[] cars;

    [Header("Levels")]
    public Level[] levels;

    [Header("UI Menus")]
    public GameObject yourCoin;
    public GameObject download;
    public GameObject mainMenu;
    public GameObject social;
    public GameObject optionsMenu;
    public GameObject carSelectionMenu;
    public GameObject modsSelectionMenu;
    public GameObject sceneSelectionMenu;
    public GameObject loadingScreen;

    internal RCCCarControllerV2[] currentCarControllers;
    internal HR_ModApplier[] currentModAppliers;

    [Header("Other UIs")]
    public Text currency;
    public GameObject bestScoreOneWay;
    /// <summary>
    /// Filled by BestScores from the first Text component under each object; the time-left object
    /// shows the "bestScoreTimeAttack" value.
    /// </summary>
    public GameObject bestScoreTwoWay, bestScoreTimeLeft, bestScoreBomb;

    [Header("Buy Car Buttons")]
    public Text BuyCar0Text;
    public Text BuyCar1Text, BuyCar2Text;
    public Image BuyCar0Image;
    public Image BuyCar1Image, BuyCar2Image;
    public GameObject BuyCar0Lock;
    public GameObject BuyCar1Lock, BuyCar2Lock;

    [Header("Buy Level Buttons")]
    public Text BuyLevel0Text;
    public Text BuyLevel1Text, BuyLevel2Text;
    public Image BuyLevel0Image;
    public Image BuyLevel1Image, BuyLevel2Image;
    public GameObject BuyLevel0Lock;
    public GameObject BuyLevel1Lock, BuyLevel2Lock;

    [Header("Buy Panels")]
    public GameObject NoMoney;
    public GameObject Success;
    public Text SuccessMoney;
    public GameObject VideoReward;

    /// <summary>
    /// Runs before Start. On every load it marks car 0 and level 0 as owned, so CheckCars and
    /// CheckLevels always show them as selectable, whatever was stored.
    /// </summary>
    private void Awake() {

        // Sets normal game speed and full volume, whatever values were set before this scene
        // loaded.
        Time.timeScale = 1f;
        AudioListener.volume = 1f;

        // Random.Range with integers excludes its upper bound, so the picked clip index stays
        // inside the array. With no clips configured, no music source is created.
        if (HR_HighwayRacerProperties.Instance.mainMenuClips != null && HR_HighwayRacerProperties.Instance.mainMenuClips.Length > 0)
            RCCCreateAudioSource.NewAudioSource(gameObject, "Main Menu Soundtrack", 0f, 0f, 1f, HR_HighwayRacerProperties.Instance.mainMenuClips[Random.Range(0, HR_HighwayRacerProperties.Instance.mainMenuClips.Length)], true, true, false);

        // When the testing flag is on, the balance is overwritten with one million coins on each
        // menu load; nothing is added to the existing balance.
        if (HR_HighwayRacerProperties.Instance._1MMoneyForTesting)
            PlayerPrefs.SetInt("Currency", 1000000);

        // Getting last selected car index from profile.
        carIndex = PlayerPrefs.GetInt("SelectedPlayerCarIndex", 0);

        // Buying first car if you didn't.
        PlayerPrefs.SetInt(cars[0].name + "Owned", 1);

        // Buying first level if you didn't.
        PlayerPrefs.SetInt(levels[0].name + "Owned", 1);

        // Activating main menu.
        EnableMenu(mainMenu);

    }

    /// <summary>
    /// Refreshes the buy buttons, then activates Play Games as the Social platform before any
    /// Social call. Sign-in is requested only when the local user is not yet authenticated.
    /// </summary>
    private void Start() {

        // Checking car status.
        CheckCars();

        //Check level status
        CheckLevels();

        // Initializing.
        PlayGamesPlatform.Activate();

        // The sign-in callback ignores its success value, so both reports are still attempted
        // after a failed sign-in.
        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate((success) => { CheckLeaderboard(); CheckAchievement(); });
        else
        {
            CheckLeaderboard();
            CheckAchievement();
        }

    }

    /// <summary>
    /// A car counts as owned when its prefs key holds 1 or HR_PlayerCars marks it unlocked. Owned
    /// buttons read "Select" in white with the lock hidden; the others show the price in red with
    /// the lock shown. The same logic repeats for slots 0, 1 and 2.
    /// </summary>
    private void CheckCars() {

        if (PlayerPrefs.GetInt(cars[0].name + "Owned") == 1 || HR_PlayerCars.Instance.cars[0].unlocked)
        {

            BuyCar0Text.text = "Select";
            BuyCar0Image.color = Color.white;
            BuyCar0Lock.SetActive(false);

        }
        else
        {

            BuyCar0Text.text = HR_PlayerCars.Instance.cars[0].price.ToString();
            BuyCar0Image.color = Color.red;
            BuyCar0Lock.SetActive(true);

        }

        if (PlayerPrefs.GetInt(cars[1].name + "Owned") == 1 || HR_PlayerCars.Instance.cars[1].unlocked)
        {

            BuyCar1Text.text = "Select";
            BuyCar1Image.color = Color.white;
            BuyCar1Lock.SetActive(false);

        }
        else
        {

            BuyCar1Text.text = HR_PlayerCars.Instance.cars[1].price.ToString();
            BuyCar1Image.color = Color.red;
            BuyCar1Lock.SetActive(true);

        }

        if (PlayerPrefs.GetInt(cars[2].name + "Owned") == 1 || HR_PlayerCars.Instance.cars[2].unlocked)
        {

            BuyCar2Text.text = "Select";
            BuyCar2Image.color = Color.white;
            BuyCar2Lock.SetActive(false);

        }
        else
        {

            BuyCar2Text.text = HR_PlayerCars.Instance.cars[2].price.ToString();
            BuyCar2Image.color = Color.red;
            BuyCar2Lock.SetActive(true);

        }

    }

    /// <summary>
    /// Same pattern as CheckCars, but ownership depends only on the prefs key, and prices come from
    /// this component's levels array.
    /// </summary>
    private void CheckLevels() {

        // Level 0 check
        if (PlayerPrefs.GetInt(levels[0].name + "Owned") == 1)
        {

            BuyLevel0Text.text = "Select";
            BuyLevel0Image.color = Color.white;
            BuyLevel0Lock.SetActive(false);

        }
        else
        {

            BuyLevel0Text.text = levels[0].price.ToString();
            BuyLevel0Image.color = Color.red;
            BuyLevel0Lock.SetActive(true);

        }

        // Level 1 check
        if (PlayerPrefs.GetInt(levels[1].name + "Owned") == 1)
        {

            BuyLevel1Text.text = "Select";
            BuyLevel1Image.color = Color.white;
            BuyLevel1Lock.SetActive(false);

        }
        else
        {

            BuyLevel1Text.text = levels[1].price.ToString();
            BuyLevel1Image.color = Color.red;
            BuyLevel1Lock.SetActive(true);

        }

        // Level 2 check
        if (PlayerPrefs.GetInt(levels[2].name + "Owned") == 1)
        {

            BuyLevel2Text.text = "Select";
            BuyLevel2Image.color = Color.white;
            BuyLevel2Lock.SetActive(false);

        }
        else
        {

            BuyLevel2Text.text = levels[2].price.ToString();
            BuyLevel2Image.color = Color.red;
            BuyLevel2Lock.SetActive(true);

        }

    }

    private void Update() {

        // Activating currency text.
        currency.text = PlayerPrefs.GetInt("Currency", 0).ToString("F0");

        // Escape, which is also the Android back button, quits the app only while the main menu is
        // open.
        if (mainMenu.activeSelf && Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

    }

    /// <summary>
    /// Spends the price only if the balance covers it, and an equal balance is enough. For example,
    /// 1500 coins and a price of 1000 leave 500 and set the owned key to 1. Otherwise the owned key
    /// is written as 0, the balance stays unchanged, and the no-money panel shows. Buttons are not
    /// refreshed here; SelectCar calls CheckCars afterwards.
    /// </summary>
    public void BuyCar(int index) {

        if (PlayerPrefs.GetInt("Currency") >= HR_PlayerCars.Instance.cars[index].price)
        {

            // Decreasing currency as car price.
            PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") - HR_PlayerCars.Instance.cars[index].price);

            // Buyed car setting as buyed to profile.
            PlayerPrefs.SetInt(cars[index].name + "Owned", 1);

            // Showing success notification.
            NoMoney.SetActive(false);
            Success.SetActive(true);
            // Cleared because ShowSuccessPanel writes the amount gained into this text, and a
            // purchase has no amount to show.
            SuccessMoney.text = string.Empty;

        }
        else
        {

            // If player has no enough money, prevent mistakes.
            PlayerPrefs.SetInt(cars[index].name + "Owned", 0);
            Success.SetActive(false);
            NoMoney.SetActive(true);

        }

    }

    /// <summary>
    /// Mirrors BuyCar, with the price and key taken from the levels array; SelectScene refreshes
    /// the level buttons afterwards.
    /// </summary>
    public void BuyLevel(int index) {

        if (PlayerPrefs.GetInt("Currency") >= levels[index].price)
        {

            // Decreasing currency as level price.
            PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") - levels[index].price);

            // Buyed car setting as buyed to profile.
            PlayerPrefs.SetInt(levels[index].name + "Owned", 1);

            // Showing success notification.
            NoMoney.SetActive(false);
            Success.SetActive(true);
            SuccessMoney.text = string.Empty;

        }
        else
        {

            // If player has no enough money, prevent mistakes.
            PlayerPrefs.SetInt(levels[index].name + "Owned", 0);
            Success.SetActive(false);
            NoMoney.SetActive(true);

        }

    }

    /// <summary>
    /// Shows one panel and hides the rest. If the given menu is already active, it is only hidden
    /// and the method returns, leaving every other panel as it was.
    /// </summary>
    public void EnableMenu(GameObject activeMenu) {

        if (activeMenu.activeSelf)
        {

            activeMenu.SetActive(false);
            return;

        }

        // Everything is hidden first, extras included, so only the panels switched back on below
        // stay visible.
        yourCoin.SetActive(false);
        download.SetActive(false);
        mainMenu.SetActive(false);
        social.SetActive(false);
        optionsMenu.SetActive(false);
        carSelectionMenu.SetActive(false);
        modsSelectionMenu.SetActive(false);
        sceneSelectionMenu.SetActive(false);
        loadingScreen.SetActive(false);

        activeMenu.SetActive(true);

        // Best scores are read from prefs each time the mode menu opens, so new records show
        // without a reload.
        if (activeMenu == modsSelectionMenu)
        {
            BestScores();
        }
        // Coins show on the main, car and scene menus, and the download button shows on those plus
        // the mode menu. The social panel shows on the car, scene and mode menus but not on the
        // main menu.
        if (activeMenu == mainMenu || activeMenu == carSelectionMenu || activeMenu == sceneSelectionMenu)
        {
            yourCoin.SetActive(true);
        }
        if (activeMenu == mainMenu || activeMenu == carSelectionMenu || activeMenu == sceneSelectionMenu || activeMenu == modsSelectionMenu)
        {
            download.SetActive(true);
        }
        if (activeMenu == carSelectionMenu || activeMenu == sceneSelectionMenu || activeMenu == modsSelectionMenu)
        {
            social.SetActive(true);
        }
        // The stored value is used as a scene build index: SelectScene saves level 0 as 1, so
        // scene 1 loads, and with nothing stored scene 1 is also used.
        if (activeMenu == loadingScreen)
        {

            // Loading scene from last selected level index in profile.
            int sceneIndex = PlayerPrefs.GetInt("SelectedLevelIndex", 1);
            SceneManager.LoadScene(sceneIndex);

        }

    }

    public void GetFreeCoin() {

        // Does nothing when no ad is ready. Only a finished rewarded video adds 500 coins and
        // shows the reward panel; skipped or failed ads give nothing.
        if (Advertisement.IsReady())
            Advertisement.Show("rewardedVideo", new ShowOptions {
                resultCallback = result => {

                    if (result == ShowResult.Finished) {
                        VideoReward.SetActive(true);

                        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency", 0) + 500);
                    }

                }
            });

    }

    /// <summary>
    /// Adds the amount to the balance and shows it; 10000, for example, displays "+10000$". Amounts
    /// of exactly 20000 or 10000 also send an analytics event with the new balance, and other
    /// amounts send none.
    /// </summary>
    public void ShowSuccessPanel(int AddMoneyValue) {

        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency", 0) + AddMoneyValue);
        SuccessMoney.text = "+" + AddMoneyValue + "$";
        Success.SetActive(true);

        if (AddMoneyValue == 20000)
        {
            Analytics.CustomEvent("FacebookShare", new Dictionary<string, object>
            {
            { "Currency", PlayerPrefs.GetInt ("Currency", 0) }
            });
        }

        if (AddMoneyValue == 10000)
        {
            Analytics.CustomEvent("DownloadApp", new Dictionary<string, object>
            {
            { "Currency", PlayerPrefs.GetInt ("Currency", 0) }
            });
        }

    }

    /// <summary>
    /// Depends on the Play Games activation done in Start.
    /// </summary>
    public void ShowLeaderboard() {

        Social.ShowLeaderboardUI();
    }

    public void ShowAchievement() {

        Social.ShowAchievementsUI();

    }

    /// <summary>
    /// As in CheckCars, a car is owned when its prefs key is set or its unlocked flag is. When the
    /// car is not owned, a purchase is tried instead, and the buttons are refreshed to show the result.
    /// </summary>
    public void SelectCar(int _carIndex) {

        // If car ownedd.
        if (PlayerPrefs.GetInt(cars[_carIndex].name + "Owned") == 1 || HR_PlayerCars.Instance.cars[_carIndex].unlocked)
        {

            // Setting car index to profile.
            PlayerPrefs.SetInt("SelectedPlayerCarIndex", _carIndex);

            // Activating scene selection menu.
            EnableMenu(sceneSelectionMenu);

            return;

        }

        else
        {

            // Open buy menu
            BuyCar(_carIndex);

            // Check car status.
            CheckCars();

        }

    }

    /// <summary>
    /// Levels have no unlocked flag, so only the prefs key counts. The saved index is one above the
    /// level index because EnableMenu loads it as a scene build index: level 2 is stored as 3.
    /// </summary>
    public void SelectScene(int _levelIndex) {

        // If level ownedd.
        if (PlayerPrefs.GetInt(levels[_levelIndex].name + "Owned") == 1)
        {

            // Setting level index to profile.
            PlayerPrefs.SetInt("SelectedLevelIndex", _levelIndex + 1);

            // Activating scene selection menu.
            EnableMenu(modsSelectionMenu);

        }

        else
        {

            // Open buy menu
            BuyLevel(_levelIndex);

            // Check level status.
            CheckLevels();

        }

    }

    public void SelectMode(int _modeIndex) {

        EnableMenu(loadingScreen);
        // This is written after the load call, but SceneManager.LoadScene completes in a later
        // frame, so the write still happens before the switch.
        PlayerPrefs.SetInt("SelectedModeIndex", _modeIndex);

    }

    /// <summary>
    /// Scores below 10 are skipped, and the report results are ignored. This runs on every start,
    /// so the same best scores are submitted again each time.
    /// </summary>
    void CheckLeaderboard() {

        int scoreOneWay = PlayerPrefs.GetInt("bestScoreOneWay", 0);
        if (scoreOneWay >= 10)
        {
            Social.ReportScore(scoreOneWay, "LEADERBOARD_ID_ONE_WAY", (success) => { });
        }

        int scoreTwoWay = PlayerPrefs.GetInt("bestScoreTwoWay", 0);
        if (scoreTwoWay >= 10)
        {
            Social.ReportScore(scoreTwoWay, "LEADERBOARD_ID_TWO_WAY", (success) => { });
        }

        int scoreTimeAttack = PlayerPrefs.GetInt("bestScoreTimeAttack", 0);
        if (scoreTimeAttack >= 10)
        {
            Social.ReportScore(scoreTimeAttack, "LEADERBOARD_ID_TIME_ATTACK", (success) => { });
        }

    }

    /// <summary>
    /// Each tier is checked on its own, so a one-way score of 30000 reports the 5000 and 25000
    /// tiers. Progress 100 marks an achievement complete. Time attack uses lower thresholds: 4000,
    /// 6000 and 8000.
    /// </summary>
    void CheckAchievement() {

        int scoreOneWay = PlayerPrefs.GetInt("bestScoreOneWay", 0);
        if (scoreOneWay >= 5000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_ONE_WAY_1", 100, (success) => { });
        }

        if (scoreOneWay >= 25000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_ONE_WAY_2", 100, (success) => { });
        }

        if (scoreOneWay >= 50000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_ONE_WAY_3", 100, (success) => { });
        }

        int scoreTwoWay = PlayerPrefs.GetInt("bestScoreTwoWay", 0);
        if (scoreTwoWay >= 5000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TWO_WAY_1", 100, (success) => { });
        }

        if (scoreTwoWay >= 25000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TWO_WAY_2", 100, (success) => { });
        }

        if (scoreTwoWay >= 50000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TWO_WAY_3", 100, (success) => { });
        }

        int scoreTimeAttack = PlayerPrefs.GetInt("bestScoreTimeAttack", 0);
        if (scoreTimeAttack >= 4000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TIME_ATTACK_1", 100, (success) => { });
        }

        if (scoreTimeAttack >= 6000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TIME_ATTACK_2", 100, (success) => { });
        }

        if (scoreTimeAttack >= 8000)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_TIME_ATTACK_3", 100, (success) => { });
        }

    }

    public void BestScores() {

        // Missing keys display as 0.
        bestScoreOneWay.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt("bestScoreOneWay", 0).ToString();
        bestScoreTwoWay.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt("bestScoreTwoWay", 0).ToString();
        bestScoreTimeLeft.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt("bestScoreTimeAttack", 0).ToString();
        bestScoreBomb.GetComponentInChildren<Text>().text = PlayerPrefs.GetInt("bestScoreBomb", 0).ToString();

    }

    public void QuitGame() {

        Application.Quit();

    }

    /// <summary>
    /// Serializable so levels can be set in the inspector; name plus "Owned" forms the ownership
    /// key, and price is compared with the coin balance.
    /// </summary>
    [System.Serializable]
    public class Level {
        public string name;
        public int price;
    }

}
