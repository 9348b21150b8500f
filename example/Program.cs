using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Builds the main menu and one level from the game's classes,
/// as their scene files would set them up, clicks the menu's button, closes the circuit from column A
/// to the end column with the mouse, and runs frames until the level is won or the game is over.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Engine.AddScene("MainMenu", Scenes.MainMenu);
        Engine.AddScene("Level", Scenes.Level);
        Engine.LoadScene(0);
        Engine.Frame();
        Engine.Find("Play").GetComponent<Button>().onClick.Invoke();
        Engine.Run(5, () => SceneManager.GetActiveScene().buildIndex == 1);
        Engine.Frame();

        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("Resistor", "B1", "C1");
        Scenes.Drag("LED", "C2", "E2");

        bool won = Engine.Run(60, () => SceneManager.GetActiveScene().buildIndex == 0 || Engine.Find("GameOverScreen").activeSelf);
        won = won && SceneManager.GetActiveScene().buildIndex == 0;
        Console.WriteLine(won ? "The level is won." : "The game is over.");
        return won ? 0 : 1;
    }
}

/// <summary>
/// The scenes, built in code in place of scene files. Holes stand in columns A–E at x 0–4, one row
/// per y; parts wait in the inventory below the board, bugs walk above it.
/// </summary>
public static class Scenes
{
    public static void MainMenu()
    {
        new GameObject("LevelManager").AddComponent<LevelManager>();
        new GameObject("MainMenu").AddComponent<MainMenuController>().button = new GameObject("Play").AddComponent<Button>();
        LoadingBar();
    }

    // Row 0 takes Length parts, rows 1 and 2 any part, row 3 none.
    public static void Level()
    {
        var board = new GameObject("Breadboard").AddComponent<Breadboard>();
        var types = new[] { HoleType.Length, HoleType.Other, HoleType.Other, HoleType.None };
        for (int row = 0; row < types.Length; row++)
            for (int column = 0; column < 5; column++)
                board.holes.Add(Hole("ABCDE".Substring(column, 1), row, types[row]));

        var resistor = Part<Item>("Resistor", ItemType.Other, 1, new Vector3(2.5f, -2));
        resistor.resistor = true;
        var led = Tower("LED", TowerShooterTypes.led, 2, new Vector3(5, -2));
        led.damagerange = 2;

        var manager = new GameObject("Manager").AddComponent<Manager>();
        manager.breadboard = board;
        manager.draggables = new List<Item> { Part<Item>("Wire", ItemType.Length, 1, new Vector3(0.5f, -2)), resistor, led };
        manager.waves = new List<Manager.Wave> { new Manager.Wave { description = "one fly", enemies = new[] { Bug(BugType.Fly) }, delay = 1 } };
        manager.spawnpoint = new GameObject("Spawn").transform;
        manager.spawnpoint.position = new Vector3(-4, 3.5f, -1);

        var path = new GameObject("Path");
        Child(path, "Waypoint0", new Vector3(0, 3.5f, -1));
        Child(path, "Waypoint1", new Vector3(6, 3.5f, -1));
        Child(path, "Waypoint2", new Vector3(8, 3.5f, -1));
        path.AddComponent<Path>();

        var over = new GameObject("GameOver").AddComponent<GameOverController>();
        over.gameOverScreen = new GameObject("GameOverScreen");
        over.repeat = new GameObject("Repeat").AddComponent<Button>();
        over.exit = new GameObject("Exit").AddComponent<Button>();
        manager.gameOverController = over;
        LoadingBar();
    }

    static void LoadingBar()
    {
        var bar = new GameObject("LoadingBar");
        bar.AddComponent<LoadingBar>().slider = bar.AddComponent<Slider>();
    }

    static Hole Hole(string column, int row, HoleType type)
    {
        var o = new GameObject(column + row) { tag = "Hole" };
        o.transform.position = new Vector3("ABCDE".IndexOf(column), row);
        o.AddComponent<SpriteRenderer>();
        o.AddComponent<CircleCollider2D>().radius = 0.1f;
        var hole = o.AddComponent<Hole>();
        hole.column = column;
        hole.row = row;
        hole.holeType = type;
        return hole;
    }

    /// <summary>
    /// A part whose pins stand length holes apart: its body (tag Circuit) takes the mouse and the
    /// bugs, its pins find the holes, its pivot is at the left pin.
    /// </summary>
    public static T Part<T>(string name, ItemType type, int length, Vector3 at) where T : Item, new()
    {
        var body = new GameObject(name) { tag = "Circuit" };
        body.transform.position = new Vector3(at.x, at.y, -1);
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<CircleCollider2D>().radius = 0.3f;
        T item = body.AddComponent<T>();
        item.itemType = type;
        item.itemLength = length;
        item.damagedSprite = new Sprite { name = name + " damaged" };
        item.pinLeft = Pin(body, PinPosition.Left, -length / 2f);
        item.pinRight = Pin(body, PinPosition.Right, length / 2f);
        item.pivot = Child(body, "Pivot", new Vector3(-length / 2f, 0));
        return item;
    }

    static Pin Pin(GameObject body, PinPosition position, float x)
    {
        GameObject o = Child(body, position + "Pin", new Vector3(x, 0));
        o.AddComponent<CircleCollider2D>().radius = 0.1f;
        var pin = o.AddComponent<Pin>();
        pin.position = position;
        return pin;
    }

    public static TowerShooter Tower(string name, TowerShooterTypes type, int length, Vector3 at)
    {
        var tower = Part<TowerShooter>(name, ItemType.Other, length, at);
        tower.type = type;
        tower.center = Child(tower.gameObject, "Center", Vector3.zero);
        tower.turnedOff = new Sprite { name = name + " off" };
        tower.turnedOffPlaced = new Sprite { name = name + " off placed" };
        tower.turnedOnPlaced = new Sprite { name = name + " on placed" };
        tower.gameObject.AddComponent<Animator>();
        if (type == TowerShooterTypes.speaker)
            tower.gameObject.AddComponent<AudioSource>();
        return tower;
    }

    // A bug prefab for Manager's waves.
    public static GameObject Bug(BugType type)
    {
        GameObject o = Engine.Prefab(type.ToString());
        o.tag = "Bug";
        o.AddComponent<Animator>();
        o.AddComponent<CircleCollider2D>().radius = 0.2f;
        var bug = o.AddComponent<Bug>();
        bug.type = type;
        bug.speed = 2;
        bug.resistance = 4;
        return o;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    // Drags a part with the mouse so that its pins come to rest over the two holes.
    public static void Drag(string part, string left, string right)
    {
        Drag(part, (Engine.Find(left).transform.position + Engine.Find(right).transform.position) / 2);
    }

    public static void Drag(string part, Vector3 to)
    {
        Vector3 from = Engine.Find(part).transform.position;
        Engine.Press(from);
        Engine.Frame();
        Engine.mousePosition = new Vector3(to.x, to.y, from.z);
        Engine.Frame();
        Engine.Release();
        Engine.Frame();
    }
}
