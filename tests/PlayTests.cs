/*
 * Plays the level through Engine.Run, which is given a time limit and a condition and tells
 * whether the condition came true in time. Each test first reshapes the waves, timespan or path,
 * then checks bugs stealing and gnawing parts, each tower kind (LED, speaker, exploder) acting on
 * bugs, or the resistor flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : LevelTest
{
    /// <summary>
    /// Speed 0 keeps the bug at the spawn point, a fixed target for a tower's range.
    /// </summary>
    static GameObject StillBug(BugType type)
    {
        GameObject bug = Scenes.Bug(type);
        bug.GetComponent<Bug>().speed = 0;
        return bug;
    }

    [Fact]
    public void WavesStealUnplacedPartsUntilTheGameIsOver()
    {
        GameObject fly = manager.waves[0].enemies[0];
        manager.timespan = 1;
        manager.disableWin = true;
        manager.waves = new List<Manager.Wave> { Wave(0.5f, fly, fly), Wave(0.5f, fly, fly) };
        Vector3 spawn = Engine.Find("Spawn").transform.position;
        Item[] parts = manager.draggables.ToArray();

        Assert.True(Engine.Run(1.1f, () => Bugs().Length == 1));
        Assert.True(Vector3.Distance(spawn, Bugs()[0].transform.position) < 0.1f);
        // Absent after 0.45 s yet present 0.1 s later, so the second fly trails the first by about
        // its 0.5 s delay.
        Assert.False(Engine.Run(0.45f, () => Bugs().Length == 2));
        Assert.True(Engine.Run(0.1f, () => Bugs().Length == 2));
        // The next wave comes timespan after the last bug's delay.
        Assert.False(Engine.Run(1.4f, () => Bugs().Length == 3));
        // 1 s of timespan plus the new fly's own 0.5 s delay gives 1.5 s after the previous fly,
        // inside the 1.4 s to 1.6 s window.
        Assert.True(Engine.Run(0.2f, () => Bugs().Length == 3));

        // Once draggables is down to two, exactly one of the parts saved at the start compares
        // equal to null, and the game is not over yet.
        Assert.True(Engine.Run(5, () => manager.draggables.Count == 2));
        Assert.Single(parts, part => part == null);
        Assert.False(Engine.Find("GameOverScreen").activeSelf);
        Assert.True(Engine.Run(1.1f, () => Bugs().Length == 3));
        Assert.True(Engine.Run(5, () => Engine.Find("GameOverScreen").activeSelf));
        Assert.Empty(manager.draggables);

        Assert.True(Engine.Run(5, () => Bugs().Length == 0));
        Engine.Run(3);
        // Three seconds after the bugs are gone the level is still the active scene: game over
        // loads nothing else.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BugGnawsThroughAPlacedPartButPassesAnUnplacedOne()
    {
        manager.timespan = 0;
        // The fly walks straight up at x 2.5 to y 5; the resistor is dropped on C1-D1 once the fly
        // is past y -1, in its way.
        Route(new Vector3(2.5f, -4, -1), new Vector3(2.5f, 5, -1), new Vector3(6, 5, -1), new Vector3(8, 5, -1));
        Assert.True(Engine.Run(2, () => Bugs().Length == 1 && Bugs()[0].transform.position.y > -1));
        Transform bug = Bugs()[0].transform;

        Scenes.Drag("Resistor", "C1", "D1");
        var resistor = Find<Item>("Resistor");
        var sprite = resistor.GetComponent<SpriteRenderer>();
        Assert.True(Engine.Run(3, () => sprite.sprite == resistor.damagedSprite));
        // The fly stands still while gnawing: its position when the sprite turns damaged is the
        // same once the resistor is gone.
        Vector3 stopped = bug.position;
        Assert.True(Engine.Run(2, () => resistor == null));
        Assert.Equal(stopped, bug.position);
        Assert.Empty(board.connectionsC);
        Assert.False(Hole("C1").inUse || Hole("D1").inUse);
        Engine.Run(0.1f);
        Assert.True(bug.position.y > stopped.y);
        // A fast bug still lands on each waypoint and finishes its path.
        bug.GetComponent<Bug>().speed = 10;
        Assert.True(Engine.Run(2, () => Bugs().Length == 0));
    }

    [Fact]
    public void PoweredLedBurnsItsVictimsInRangeThenBurnsOutWithoutAResistor()
    {
        // With D as the end column, the wire A0-B0 and the LED B2-D2 close the circuit with no
        // resistor.
        board.endrow = "D";
        manager.timespan = 0.5f;
        manager.waves = new List<Manager.Wave> { Wave(0.1f, StillBug(BugType.Fly), StillBug(BugType.Beetle)) };
        Route(new Vector3(2, 3.5f, -1));
        Engine.Frame();
        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("LED", "B2", "D2");
        var led = Find<TowerShooter>("LED");
        Assert.True(led.ownConnection.powered);
        Assert.Equal(new Color(0.59f, 0.2f, 0.2f), Find<SpriteRenderer>("C3").color);
        Assert.Equal(Color.white, Find<SpriteRenderer>("A0").color);

        Assert.True(Engine.Run(2, () => Bugs().Length == 2));
        Bug fly = Bugs()[0].GetComponent<Bug>(), beetle = Bugs()[1].GetComponent<Bug>();
        Assert.True(Engine.Run(1, () => fly.resistance < 4));
        float shot = Engine.time;
        Assert.True(Engine.Run(1, () => fly == null));
        // The fly dies 0.45 to 0.55 s after first taking damage, while the beetle at the same spot
        // still has resistance 4.
        Assert.InRange(Engine.time - shot, 0.45f, 0.55f);
        Assert.Equal(4, beetle.resistance);

        var sprite = led.GetComponent<SpriteRenderer>();
        // Without a resistor the powered LED first shows its damaged sprite, then is destroyed,
        // releasing its holes and connection.
        Assert.True(Engine.Run(3, () => sprite.sprite == led.damagedSprite));
        Assert.True(Engine.Run(3, () => led == null));
        Assert.Empty(board.connectionsB);
        Assert.False(Hole("B2").inUse || Hole("D2").inUse);
    }

    [Fact]
    public void SpeakerPlaysFasterAndHitsHarderWithoutAResistor()
    {
        var speaker = Scenes.Tower("Speaker", TowerShooterTypes.speaker, 2, new Vector3(8, -2));
        speaker.damagerange = 2;
        manager.draggables.Add(speaker);
        manager.draggables.Add(Scenes.Part<Item>("Jumper", ItemType.Other, 1, new Vector3(10.5f, -2)));
        manager.timespan = 0;
        manager.waves = new List<Manager.Wave> { Wave(0, StillBug(BugType.Fly)) };
        Route(new Vector3(3, 3.5f, -1));
        Engine.Frame();
        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("Resistor", "B1", "C1");
        Scenes.Drag("Speaker", "C2", "E2");
        var source = speaker.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal(1f, source.pitch);
        var fly = Bugs()[0].GetComponent<Bug>();
        Assert.True(Engine.Run(1, () => fly.resistance < 4));
        // Through the resistor the speaker plays at pitch 1 and its hit takes one point:
        // resistance 4 becomes 3.
        Assert.Equal(3, fly.resistance);

        Scenes.Drag("Resistor", new Vector3(12, 0));
        Assert.False(source.isPlaying);
        // With the circuit open the speaker stops and shows turnedOffPlaced, and the unplaced LED
        // shows its turnedOff sprite.
        Assert.Same(speaker.turnedOffPlaced, speaker.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(Find<TowerShooter>("LED").turnedOff, Find<SpriteRenderer>("LED").sprite);

        Scenes.Drag("Jumper", "B1", "C1");
        Assert.True(source.isPlaying);
        Assert.Equal(1.6f, source.pitch);
        Assert.True(Engine.Run(1, () => fly.resistance < 3));
        // With the jumper in place of the resistor, pitch rises to 1.6 and the next hit takes two
        // points: 3 becomes 1.
        Assert.Equal(1, fly.resistance);
    }

    [Fact]
    public void ChargedExploderBlowsUpTheBugsAroundItOnceOneComesClose()
    {
        var exploder = Scenes.Part<TowerExploder>("Exploder", ItemType.Other, 3, new Vector3(8, -2));
        // Bugs are hit around the pivot, but the one that sets it off must come close to the tower.
        exploder.radiusPivot = Scenes.Child(exploder.gameObject, "Radius", new Vector3(0, -1.5f));
        exploder.damagerange = 3;
        // The four charge stages, each expected to show within 5.1 s of the one before, in this
        // order.
        Sprite[] stages = { exploder.emptyPlaced = new Sprite(), exploder.stateTwoPlaced = new Sprite(),
            exploder.stateThreePlaced = new Sprite(), exploder.stateBloatedPlaced = new Sprite() };
        manager.draggables.Add(exploder);
        GameObject fly = manager.waves[0].enemies[0];
        manager.waves[0] = Wave(0.5f, fly, fly, fly);
        Route(new Vector3(-4, 2.8f, -1), new Vector3(0, 2.8f, -1), new Vector3(6, 2.8f, -1), new Vector3(8, 2.8f, -1));
        Engine.Frame();
        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("Exploder", "B2", "E2");

        var sprite = exploder.GetComponent<SpriteRenderer>();
        foreach (Sprite stage in stages)
            Assert.True(Engine.Run(5.1f, () => sprite.sprite == stage));
        // Charged, but no bug is within triggerrange yet.
        Assert.False(Engine.Run(2.5f, () => exploder == null));
        Assert.True(Engine.Run(1, () => exploder == null));
        // Of the three flies one is left once the exploder has blown up and freed B2 and E2.
        Assert.Single(Bugs());
        Assert.Empty(board.connectionsB);
        Assert.False(Hole("B2").inUse || Hole("E2").inUse);
    }

    [Fact]
    public void ResistorCountsOnlyWhileItsConnectionIsPowered()
    {
        Engine.Frame();
        Scenes.Drag("Wire", "A0", "B0");
        Scenes.Drag("Resistor", "B1", "C1");
        // Wire and resistor alone reach only column C, so the resistor's connection is unpowered
        // and the static flag stays false.
        Assert.False(Manager.resistorInCircuit);
        Scenes.Drag("LED", "C2", "E2");
        Assert.True(Manager.resistorInCircuit && manager.resistorInCircuitInspectable);
        Scenes.Drag("LED", new Vector3(12, 0));
        Assert.False(Manager.resistorInCircuit);
        Scenes.Drag("LED", "C2", "E2");
        Assert.True(Manager.resistorInCircuit);
        Scenes.Drag("Resistor", new Vector3(12, 0));
        Assert.False(Manager.resistorInCircuit);
    }
}
