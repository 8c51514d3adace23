// The engine's part: lays out the main-menu scene, sends Awake, Start and one Update a frame as the engine does,
// turns each typed line into a button click, and prints one screen line a frame.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene {

    // The menus and panels whose names the screen line shows while they are open.
    private static readonly string[] Panels = { "mainMenu", "optionsMenu", "carSelectionMenu", "modsSelectionMenu", "sceneSelectionMenu", "loadingScreen", "yourCoin", "download", "social", "NoMoney", "Success", "VideoReward" };

    public static T Field<T>(HR_MainMenuHandler menu, string name) where T : class => typeof(HR_MainMenuHandler).GetField(name)?.GetValue(menu) as T;

    public static GameObject[] BestScorePanels(HR_MainMenuHandler menu) => new[] { menu.bestScoreOneWay, menu.bestScoreTwoWay, menu.bestScoreTimeLeft, menu.bestScoreBomb };

    // The scene as the engine loads it: every GameObject, Text and Image field holds an object named after the
    // field, every panel hidden; each best-score panel holds a Text.
    public static HR_MainMenuHandler Load() {

        HR_MainMenuHandler menu = new GameObject("Main Menu").AddComponent<HR_MainMenuHandler>();
        menu.cars = new[] { "Sedan", "Coupe", "Pickup" }.Select(name => new GameObject(name)).ToArray();
        menu.levels = new[] {
            new HR_MainMenuHandler.Level { name = "Highway", price = 0 },
            new HR_MainMenuHandler.Level { name = "Desert", price = 2500 },
            new HR_MainMenuHandler.Level { name = "Night", price = 7500 } };

        foreach (FieldInfo field in typeof(HR_MainMenuHandler).GetFields()) {
            GameObject go = new GameObject(field.Name);
            if (field.FieldType == typeof(GameObject)) { go.SetActive(false); field.SetValue(menu, go); }
            if (field.FieldType == typeof(Text)) field.SetValue(menu, go.AddComponent<Text>());
            if (field.FieldType == typeof(Image)) field.SetValue(menu, go.AddComponent<Image>());
        }

        foreach (GameObject panel in BestScorePanels(menu)) {
            panel.SetActive(true);
            panel.transform.parent = menu.modsSelectionMenu.transform;
            new GameObject("Score").AddComponent<Text>().transform.parent = panel.transform;
        }

        return menu;

    }

    // Sends an engine message (Awake, Start, Update) to the handler, as the engine does.
    public static void Send(HR_MainMenuHandler menu, string message) =>
        typeof(HR_MainMenuHandler).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);

    public static HR_MainMenuHandler Launch() {
        HR_MainMenuHandler menu = Load();
        Send(menu, "Awake");
        Send(menu, "Start");
        Frame(menu);
        return menu;
    }

    public static void Frame(HR_MainMenuHandler menu, KeyCode? key = null) {
        Input.keyDown = key;
        Send(menu, "Update");
        Input.keyDown = null;
    }

    // A car or level button: its text, colour and whether its lock shows.
    public static string Button(HR_MainMenuHandler menu, string kind, int index) =>
        Field<Text>(menu, $"Buy{kind}{index}Text").text + (Field<Image>(menu, $"Buy{kind}{index}Image").color == Color.white ? " white" : " red") + (Field<GameObject>(menu, $"Buy{kind}{index}Lock").activeSelf ? " locked" : "");

    public static string[] Buttons(HR_MainMenuHandler menu, string kind) => Enumerable.Range(0, 3).Select(i => Button(menu, kind, i)).ToArray();

    public static string Screen(HR_MainMenuHandler menu) {

        return $"balance {menu.currency.text} | open: {string.Join(" ", Panels.Where(name => Field<GameObject>(menu, name).activeSelf))}"
            + $" | cars: {string.Join(", ", Buttons(menu, "Car"))} | levels: {string.Join(", ", Buttons(menu, "Level"))}"
            + $" | success money: {menu.SuccessMoney.text}"
            + (menu.modsSelectionMenu.activeSelf ? $" | best scores: {string.Join(" ", BestScorePanels(menu).Select(panel => panel.name + "=" + panel.GetComponentInChildren<Text>().text))}" : "");

    }

    // A click: a public method of the handler and its argument, an int or the name of a menu field.
    public static void Click(HR_MainMenuHandler menu, string[] words) {

        MethodInfo method = typeof(HR_MainMenuHandler).GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) ?? throw new ArgumentException("no such button");
        ParameterInfo[] parameters = method.GetParameters();
        if (parameters.Length != words.Length - 1)
            throw new ArgumentException($"{words[0]} takes {parameters.Length} argument(s)");

        method.Invoke(menu, parameters.Select((parameter, i) => parameter.ParameterType == typeof(int) ? int.Parse(words[i + 1])
            : (object)Field<GameObject>(menu, words[i + 1]) ?? throw new ArgumentException($"no menu {words[i + 1]}")).ToArray());

    }

}

public static class Program {

    public static void Main() {

        HR_MainMenuHandler menu = MenuScene.Launch();
        Console.WriteLine(MenuScene.Screen(menu));

        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;) {

            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try {
                if (words.Length == 1 && words[0] == "Escape")
                    MenuScene.Frame(menu, KeyCode.Escape);
                else {
                    MenuScene.Click(menu, words);
                    MenuScene.Frame(menu);
                }
            } catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is TargetInvocationException) {
                Console.WriteLine($"cannot read \"{line}\": {(e.InnerException ?? e).Message}");
                continue;
            }

            Console.WriteLine(MenuScene.Screen(menu));

        }

    }

}
