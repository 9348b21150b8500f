/*
 * Builds tutorials in code and steps through them. Tutorial(...) gives a "Tutorial" object an
 * Animator whose controller has one state per StateBehaviour and the integer parameter "Index",
 * plus a TutorialManager; Next advances it through the static TutorialManager.nextState and then
 * runs a frame. The first test checks a state's events, info box text and pause; the others drive
 * the level's tutorial scripts through their states as parts are placed and bugs come and go.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : LevelTest
{
    // The tutorial's animator with its controller as the asset holds it: one StateBehaviour a state.
    static void Tutorial(params StateBehaviour[] states)
    {
        var o = new GameObject("Tutorial");
        o.AddComponent<Animator>().controller = new AnimatorController
        {
            parameter = "Index",
            states = states.Select(s => new StateMachineBehaviour[] { s }).ToList()
        };
        o.AddComponent<TutorialManager>();
    }

    static void Tutorial(params string[] names)
    {
        Tutorial(names.Select(n => new StateBehaviour { stateName = n }).ToArray());
    }

    static int Index => Find<Animator>("Tutorial").GetInteger("Index");

    static void Next()
    {
        TutorialManager.nextState();
        Engine.Frame();
    }

    static GameObject Hidden(string name)
    {
        var o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    [Fact]
    public void StatesRaiseTheirEventsShowTheirTextAndPause()
    {
        Tutorial(new StateBehaviour { stateName = "s1", showText = true, tutorialTextHeader = "Wires", tutorialTextBody = "Drag a wire." },
            new StateBehaviour { stateName = "s2", showText = true, pauseGame = true, tutorialTextHeader = "Paused" },
            new StateBehaviour { stateName = "s3" });
        var box = new GameObject("InfoBox").AddComponent<InfoBoxController>();
        box.textHeader = new GameObject("Header").AddComponent<Text>();
        box.textBody = new GameObject("Body").AddComponent<Text>();
        box.hideElement = new GameObject("Box");
        box.button = new GameObject("Next").AddComponent<Button>();
        GameObject example = new GameObject("Example").AddComponent<ExampleObj>().gameObject;
        var seen = new List<string>();
        // Only s1 and s2 get listeners; each records the state and the change, such as "s1
        // stateEnter".
        foreach (string state in new[] { "s1", "s2" })
            TutorialManager.TutorialEvent.AddListener(state, change => seen.Add(state + " " + change));

        // The first frame enters s1: its event fires, the info box shows s1's header and body, and
        // the example object is hidden.
        Engine.Frame();
        Assert.Equal(new[] { "s1 stateEnter" }, seen);
        Assert.True(box.hideElement.activeSelf);
        Assert.Equal("Wires", box.textHeader.text);
        Assert.Equal("Drag a wire.", box.textBody.text);
        Assert.False(example.activeSelf);

        // The box's button moves on, with s1's leave before s2's enter. In s2 the box is hidden,
        // the example shown and time frozen, so a one-second run leaves Engine.time unchanged.
        box.button.onClick.Invoke();
        Engine.Frame();
        Assert.Equal(new[] { "s1 stateEnter", "s1 stateLeave", "s2 stateEnter" }, seen);
        Assert.False(box.hideElement.activeSelf);
        Assert.True(example.activeSelf);
        float time = Engine.time;
        Engine.Run(1);
        Assert.Equal(time, Engine.time);

        // Leaving the paused state puts timeScale back to 1 and hides the example again.
        Next();
        Assert.Equal(1, Time.timeScale);
        Assert.False(example.activeSelf);

        // With the Tutorial object destroyed, raising s1's enter again adds nothing: the count
        // stays at 4, namely s1 enter, s1 leave, s2 enter and s2 leave, as s3 has no listener.
        Object.Destroy(Engine.Find("Tutorial"));
        Engine.Frame();
        TutorialManager.TutorialEvent.Invoke("s1", StateChange.stateEnter);
        Assert.Equal(4, seen.Count);
    }

    [Fact]
    public void WiringTutorialOpensTheWireHolesAndSendsTheWaves()
    {
        Tutorial("s3", "s4", "s4_1", "s5", "s6", "s6_1", "s7", "s8");
        manager.disableWin = true;
        manager.timespan = 1;
        manager.waves = new List<Manager.Wave>();
        Route(new Vector3(-4, 4.5f, -1), new Vector3(0, 4.5f, -1), new Vector3(6, 4.5f, -1), new Vector3(8, 4.5f, -1));
        var firstWire = Scenes.Part<Item>("FirstWire", ItemType.Other, 1, new Vector3(7, -2));
        var newWire = Scenes.Part<Item>("NewWire", ItemType.Other, 1, new Vector3(13, -2));
        newWire.gameObject.SetActive(false);
        manager.draggables.AddRange(new[] { firstWire, newWire, Scenes.Part<Item>("LongWire", ItemType.Other, 3, new Vector3(10, -2)) });

        // The trigger is a circle of radius 0.3 on the path at x 1, between its first two points,
        // and carries both the Tutorial and the TutorialSpawnManager.
        var trigger = new GameObject("Trigger");
        trigger.transform.position = new Vector3(1, 4.5f, -1);
        trigger.AddComponent<CircleCollider2D>().radius = 0.3f;
        var tutorial = trigger.AddComponent<Tutorial>();
        tutorial.wireHoleOne = Hole("A3");
        tutorial.wireNeighbourHoleOne = Hole("B3");
        tutorial.wireHoleTwo = Hole("C3");
        tutorial.wireNeighbourHoleTwo = Hole("D3");
        tutorial.leftWireHoleStyle = new Sprite();
        tutorial.rightWireHoleStyle = new Sprite();
        tutorial.leftEmptyHoleStyle = new Sprite();
        tutorial.rightEmptyHoleStyle = new Sprite();
        tutorial.newWire = newWire;
        var spawner = trigger.AddComponent<TutorialSpawnManager>();
        spawner.manager = manager;
        spawner.breadboard = board;
        GameObject fly = Scenes.Bug(BugType.Fly);
        spawner.waves = new List<Manager.Wave> { Wave(0, fly), Wave(0, fly) };

        Engine.Frame();
        Scenes.Drag("FirstWire", "A3", "B3");
        // At first A3 and B3 refuse the wire.
        Assert.False(firstWire.isPlaced);
        Next();
        // After one Next, A3 is a hole of type Other and B3 shows the right wire style, and the
        // same drag is made again.
        Assert.Equal(HoleType.Other, Hole("A3").holeType);
        Assert.Same(tutorial.rightWireHoleStyle, Find<SpriteRenderer>("B3").sprite);
        Scenes.Drag("FirstWire", "A3", "B3");
        Scenes.Drag("LongWire", "B1", "E1");
        Assert.True(Engine.Run(1.1f, () => Index == 2));
        // By Index 2 the spawner has put one wave into manager.waves, which started empty.
        Assert.Single(manager.waves);
        // The bug walks into the trigger.
        Assert.True(Engine.Run(5, () => Index == 3));

        // After Next from Index 3 no bug is left, A3 is closed again with the left empty style, C3
        // opens and the new wire shows; within 1.1 s Index reaches 5, with a second wave added and
        // the trigger's collider off.
        Next();
        Assert.Empty(Bugs());
        Assert.Equal(HoleType.None, Hole("A3").holeType);
        Assert.Same(tutorial.leftEmptyHoleStyle, Find<SpriteRenderer>("A3").sprite);
        Assert.Equal(HoleType.Other, Hole("C3").holeType);
        Assert.True(newWire.gameObject.activeSelf);
        Assert.True(Engine.Run(1.1f, () => Index == 5));
        Assert.Equal(2, manager.waves.Count);
        Assert.False(trigger.GetComponent<CircleCollider2D>().enabled);
        // The second bug passes the closed trigger and leaves at the end of the path.
        Assert.True(Engine.Run(8, () => Index == 6));
        Assert.Empty(Bugs());

        // The last Next ends the tutorial by loading scene 0.
        Next();
        Assert.True(Engine.Run(1, () => SceneManager.GetActiveScene().buildIndex == 0));
    }

    [Fact]
    public void LedTutorialWaitsForALostLedThenShowsTheNewParts()
    {
        Tutorial("s1", "s2", "s3", "s4", "s5");
        manager.disableWin = true;
        manager.waves = new List<Manager.Wave>();
        var oldOne = Scenes.Tower("OldLED1", TowerShooterTypes.led, 3, new Vector3(8, -2));
        var oldTwo = Scenes.Tower("OldLED2", TowerShooterTypes.led, 3, new Vector3(12, -2));
        manager.draggables.AddRange(new Item[] { oldOne, oldTwo });
        var tutorial = new GameObject("TutorialOne").AddComponent<TutorialOne>();
        tutorial.manager = manager;
        tutorial.waves = new List<Manager.Wave> { Wave(1, Scenes.Bug(BugType.Fly)) };
        tutorial.LEDoldOne = oldOne.gameObject;
        tutorial.LEDoldTwo = oldTwo.gameObject;
        tutorial.LEDnewOne = Hidden("NewLED1");
        tutorial.LEDnewTwo = Hidden("NewLED2");
        tutorial.resistorNew = Hidden("NewResistor");

        Engine.Frame();
        Next();
        // Without a resistor the placed LED burns out.
        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("OldLED1", "B1", "E1");
        // Losing the placed LED moves Index to 2 within 5 s; the unplaced second old LED is gone
        // too, and Index then stays at 2 for 2 s.
        Assert.True(Engine.Run(5, () => Index == 2));
        Assert.True(oldOne == null && oldTwo == null);
        Assert.False(Engine.Run(2, () => Index != 2));

        Next();
        Next();
        // Two more Nexts reveal the hidden new LEDs and resistor.
        Assert.True(tutorial.LEDnewOne.activeSelf && tutorial.LEDnewTwo.activeSelf && tutorial.resistorNew.activeSelf);
        Assert.False(Engine.Run(14.9f, () => manager.waves.Count > 0));
        // The tutorial's wave goes into manager.waves between 14.9 and 15.1 s later, and not
        // before.
        Assert.True(Engine.Run(0.2f, () => manager.waves.Count == 1));
    }

    // The second bug of the first wave walks at slowSpeed.
    TutorialTwo TowerTutorial(float slowSpeed)
    {
        Tutorial("s1", "s2", "s3", "s4", "s5");
        manager.disableWin = true;
        manager.timespan = 0.5f;
        manager.waves = new List<Manager.Wave>();
        GameObject fast = Scenes.Bug(BugType.Fly), slow = Scenes.Bug(BugType.Fly);
        slow.GetComponent<Bug>().speed = slowSpeed;
        var tutorial = new GameObject("TutorialTwo").AddComponent<TutorialTwo>();
        tutorial.manager = manager;
        // The first wave sends the fast fly, then the slow one 0.1 s later; the second wave has
        // one fast fly.
        tutorial.waves = new List<Manager.Wave> { Wave(0.1f, fast, slow), Wave(0, fast) };
        tutorial.newTowerPlaceLeft = Engine.Find("A3");
        tutorial.newTowerPlaceRight = Engine.Find("B3");
        tutorial.newTowerSpriteLeft = new Sprite();
        tutorial.newTowerSpriteRight = new Sprite();
        Engine.Frame();
        Next();
        return tutorial;
    }

    [Fact]
    public void TowerTutorialFollowsTheFirstWaveThenOpensATowerPlace()
    {
        TutorialTwo tutorial = TowerTutorial(1);
        // Index 2 comes while one fly, the slow one at speed 1, is still out, and Index 3 only
        // once no bug is left.
        Assert.True(Engine.Run(10, () => Index == 2));
        Assert.Single(Bugs());
        Assert.True(Engine.Run(7, () => Index == 3));
        Assert.Empty(Bugs());
        // At Index 3, A3 opens as a tower place while B3 stays closed, showing the right tower
        // sprite.
        Assert.Equal(HoleType.Tower, Hole("A3").holeType);
        Assert.Equal(HoleType.None, Hole("B3").holeType);
        Assert.Same(tutorial.newTowerSpriteRight, Find<SpriteRenderer>("B3").sprite);

        // The second wave reaches manager.waves between 14.9 and 15.1 s later, and within 15 s
        // more the menu loads.
        Assert.False(Engine.Run(14.9f, () => manager.waves.Count == 2));
        Assert.True(Engine.Run(0.2f, () => manager.waves.Count == 2));
        Assert.True(Engine.Run(15, () => SceneManager.GetActiveScene().buildIndex == 0));
    }

    [Fact]
    public void TowerTutorialGoesOnWhenTheLastTwoBugsLeaveWithinOnePoll()
    {
        TowerTutorial(2);
        // With the second fly at speed 2 instead of 1, the tutorial must still reach Index 3
        // within 15 s, with no bugs left.
        Assert.True(Engine.Run(15, () => Index == 3));
        Assert.Empty(Bugs());
    }
}
