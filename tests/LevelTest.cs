using UnityEngine;
using Xunit;

// The engine stand-in is one scene for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new run: the main menu (for its LevelManager), then the example's level, not
/// yet started.
/// </summary>
public abstract class LevelTest
{
    protected readonly Manager manager;
    protected readonly Breadboard board;

    protected LevelTest()
    {
        Engine.Reset();
        Manager.resistorInCircuit = false;
        Engine.AddScene("MainMenu", Scenes.MainMenu);
        Engine.AddScene("Level", Scenes.Level);
        Engine.LoadScene(0);
        Engine.LoadScene(1);
        manager = Find<Manager>("Manager");
        board = Find<Breadboard>("Breadboard");
    }

    protected static GameObject[] Bugs()
    {
        return GameObject.FindGameObjectsWithTag("Bug");
    }

    protected static Manager.Wave Wave(float delay, params GameObject[] enemies)
    {
        return new Manager.Wave { enemies = enemies, delay = delay };
    }

    // The spawn point, then the path's waypoints.
    protected static void Route(params Vector3[] points)
    {
        Engine.Find("Spawn").transform.position = points[0];
        for (int i = 1; i < points.Length; i++)
            Engine.Find("Waypoint" + (i - 1)).transform.position = points[i];
    }

    public static T Find<T>(string name)
    {
        return Engine.Find(name).GetComponent<T>();
    }

    protected static Hole Hole(string name)
    {
        return Find<Hole>(name);
    }
}
