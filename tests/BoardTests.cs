/*
 * Exercises the level's breadboard, each test on a freshly loaded level. The first two tests build
 * and destroy connections through Manager and check which parts are powered; the last two drag
 * parts with Scenes.Drag and check snapping, hole use, the board's connection lists and the return
 * of parts that do not fit.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests : LevelTest
{
    [Fact]
    public void OnlyAChainFromColumnAToTheEndColumnIsPowered()
    {
        Item wire = Find<Item>("Wire"), resistor = Find<Item>("Resistor"), led = Find<Item>("LED");
        var changes = new List<bool>();
        manager.BuildConnection(led, Hole("C2"), Hole("E2"));
        // The listener is added after the LED's connection exists, and the final check expects
        // exactly one rise and one fall, so building the wire, which leaves the LED unpowered,
        // must raise no change.
        led.ownConnection.PowerStateChangedCallback += (c, item, power) => changes.Add(power);
        Assert.False(led.ownConnection.powered);
        manager.BuildConnection(wire, Hole("A0"), Hole("B0"));
        Assert.False(wire.ownConnection.powered);

        // The resistor joins column B to column C, completing A0-B0, B1-C1, C2-E2, so only now is
        // every part powered.
        manager.BuildConnection(resistor, Hole("B1"), Hole("C1"));
        Assert.True(wire.ownConnection.powered && resistor.ownConnection.powered && led.ownConnection.powered);

        manager.DestroyConnection(resistor, Hole("B1"), Hole("C1"));
        // The wire still touches column A yet goes unpowered: power needs the whole chain through
        // to the end column.
        Assert.False(wire.ownConnection.powered || led.ownConnection.powered);
        Assert.Equal(new[] { true, false }, changes);
    }

    [Fact]
    public void PartsInParallelAreAllPoweredAndALoopBetweenColumnsEndsItsBranch()
    {
        Item wire = Find<Item>("Wire"), resistor = Find<Item>("Resistor"), led = Find<Item>("LED");
        Item back = Scenes.Part<Item>("Back", ItemType.Other, 1, new Vector3(8, -2)), parallel = Scenes.Part<Item>("Parallel", ItemType.Other, 2, new Vector3(10, -2));
        manager.BuildConnection(wire, Hole("A0"), Hole("B0"));
        manager.BuildConnection(resistor, Hole("B1"), Hole("C1"));
        // "Back" leads from column C back to B; with nothing reaching E yet, nothing is powered.
        manager.BuildConnection(back, Hole("C2"), Hole("B2"));
        Assert.False(wire.ownConnection.powered);

        manager.BuildConnection(led, Hole("C0"), Hole("E0"));
        manager.BuildConnection(parallel, Hole("C3"), Hole("E3"));
        Assert.True(wire.ownConnection.powered && resistor.ownConnection.powered && led.ownConnection.powered);
        Assert.True(parallel.ownConnection.powered);
    }

    [Fact]
    public void DraggedPartSnapsIntoFreeHolesAndLetsThemGoWhenLifted()
    {
        Engine.Frame();
        var resistor = Find<Item>("Resistor");
        Vector3 home = resistor.transform.position;
        Scenes.Drag("Resistor", "B1", "C1");

        Assert.True(resistor.isPlaced);
        // The part's pivot, not its own position, lands on the first hole, B1; only x and y are
        // compared.
        Assert.Equal(Hole("B1").transform.position.x, resistor.pivot.transform.position.x);
        Assert.Equal(Hole("B1").transform.position.y, resistor.pivot.transform.position.y);
        Assert.True(Hole("B1").inUse && Hole("C1").inUse);
        Assert.Contains(resistor.ownConnection, board.connectionsB);

        // Another part over these holes, lifted from where it was dropped or turned away, leaves them alone.
        var led = Find<Item>("LED");
        led.DragStartedCallback(led, Hole("B1"), Hole("C1"));
        Scenes.Drag("LED", "B1", "D1");
        Assert.False(led.isPlaced);
        Assert.True(Hole("B1").inUse && Hole("C1").inUse);
        Assert.Contains(resistor.ownConnection, board.connectionsB);

        // A drop at (12, 0), away from the holes, unplaces the part, sends it back to its start,
        // clears connectionsB and frees both holes.
        Scenes.Drag("Resistor", new Vector3(12, 0));
        Assert.False(resistor.isPlaced);
        Assert.Equal(home, resistor.transform.position);
        Assert.Empty(board.connectionsB);
        Assert.False(Hole("B1").inUse || Hole("C1").inUse);
    }

    [Fact]
    public void PartThatDoesNotFitGoesBackToItsInventorySpot()
    {
        Engine.Frame();
        manager.BuildConnection(Find<Item>("LED"), Hole("B2"), Hole("C2"));
        // Row 3 takes nothing, B2 is in use, and a Length part needs Length holes.
        foreach (var (part, left, right) in new[] { ("Resistor", "A3", "B3"), ("Resistor", "B2", "C2"), ("Wire", "A1", "B1") })
        {
            var item = Find<Item>(part);
            Vector3 home = item.transform.position;
            Scenes.Drag(part, left, right);
            Assert.False(item.isPlaced);
            // Each refused part ends where it was before the drag and gets no connection at all.
            Assert.Equal(home, item.transform.position);
            Assert.Null(item.ownConnection);
        }
    }
}
