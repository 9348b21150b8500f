/*
 * Runs a level: it places dragged parts onto breadboard holes, spawns waves of bug prefabs, lets
 * bugs steal loose parts, and loads the next level once the last wave is cleared. Items in
 * draggables report drag start, drag end and destruction here. A valid drop creates a Connection
 * between the holes under the two pins and hands it to the Breadboard, whose power search feeds
 * back through ResistorManagement into the static resistorInCircuit flag. Update counts down
 * timespan between waves and starts SpawnWave. SpawnWave spawns each enemy with the wave's delay,
 * then calls PrepareWave to reset the countdown and move to the next wave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Random = System.Random;

public class Manager : MonoBehaviour
{
    [Header("Snap Management")]
    [Tooltip("Add all Snap Items (Holes) to this.")]
    public List<Hole> snappable;
    [Tooltip("Add all Drag Items (LEDs, Wires,...) to this.")]
    public List<Item> draggables;
    [Tooltip("The range in which Drag Items snap to Snap Items.")]
    public float range = 1.0f;
    
    [Header("Spawn Management")]
    [Tooltip("Define the Bug Waves by adding the Bug Prefabs in the correct order and a delay in seconds.")]
    public List<Wave> waves;
    [Tooltip("Define the Spawn Point for bugs.")]
    public Transform spawnpoint;
    [Tooltip("Define the delay in seconds between waves.")]
    public float timespan = 5f;
    /// <summary>
    /// Index of the next wave in waves; it equals waves.Count once all waves have spawned.
    /// </summary>
    private int next;
    private float countdown;

    public enum Spawnstate { spawning, counting };
    /// <summary>
    /// While spawning, Update does not start another SpawnWave.
    /// </summary>
    private Spawnstate state = Spawnstate.counting;

    public bool disableWin;
    public GameOverController gameOverController;

    [Header("Game Management")]
    [Tooltip("Drag the Breadboard here.")]
    public Breadboard breadboard;
    public bool resistorInCircuitInspectable;
    /// <summary>
    /// Shared by all instances; Update copies it into resistorInCircuitInspectable every frame.
    /// </summary>
    public static bool resistorInCircuit;

    /// <summary>
    /// Serializable, so waves can be filled in through the Inspector list.
    /// </summary>
    [Serializable]
    public class Wave
    {
        public string description;
        public GameObject[] enemies;
        public float delay;
    }

    void Start()
    {
        countdown = timespan;      
        foreach (var item in draggables)
        {
            // Assignment replaces any earlier callbacks, so each item reports only to this
            // Manager. Items added to draggables after Start get no callbacks here.
            item.DragEndedCallback = OnDragEnded;
            item.DragStartedCallback = OnDragStarted;
            item.ItemDestroyedCallback = DestroyConnection;
        }
    }

    private void OnDragStarted(Item item, Hole left, Hole right)
    {
        // Lifting a connected part breaks its connection; lifting any other part just resets it.
        if (item.ownConnection != null)
        {
            DestroyConnection(item, left, right);
        }
        else
        {
            SnapBack(item);
        }
    }

    bool OnDragEnded(Item item, Hole left, Hole right)
    {
        // A pin over no hole, or over a collider without a Hole component, sends the part back to
        // its inventory spot.
        if (left == null || right == null)
        {
            SnapBack(item);
            return false;
        }
        // Only the left hole's distance to the pivot is checked; the right hole just has to be
        // under the right pin. Example: with range 1.0, a pivot 0.8 away snaps and one 1.2 away
        // does not.
        if (Vector2.Distance(item.pivot.transform.position, left.gameObject.transform.position) <= range)
        {
            if (left.holeType != HoleType.None)
            {
                // Determines valid Hole Connections (Length)
                if (item.itemType == ItemType.Other || (item.itemType == ItemType.Length && left.holeType == HoleType.Length))
                {
                    if (!left.inUse && !right.inUse)
                    {
                        // The offset keeps the part's shape around its pivot, so the pivot lands
                        // exactly on the left hole while z stays unchanged.
                        Vector3 offset = item.transform.position - item.pivot.transform.position;
                        item.transform.position = new Vector3(left.gameObject.transform.position.x, left.gameObject.transform.position.y, item.transform.position.z) + offset;
                        // BuildConnection marks the holes used and runs the breadboard's power
                        // search before the drop counts as placed.
                        BuildConnection(item, left, right);
                        return true;
                    }
                    else
                    {
                        SnapBack(item);
                        return false;
                    }
                }
                else
                {
                    SnapBack(item);
                    return false;
                }
            }
            else
            {
                SnapBack(item);
                return false;
            }
        }
        else
        {
            // A drop far from the left hole leaves the part where it fell, unplaced and with no
            // snap-back.
            return false;
        }
    }

    private void SnapBack(Item item)
    {
        item.transform.localPosition = item.itemInventoryPosition;
    }

    void Update()
    {
        // While a wave spawns, countdown is not decremented; PrepareWave resets it to timespan
        // afterwards.
        if (countdown <= 0 && next < waves.Count)
        {
            if (state != Spawnstate.spawning)
            {
                // StartCoroutine runs SpawnWave up to its first yield at once, so state is already
                // spawning before the next Update.
                StartCoroutine(SpawnWave(waves[next]));
            }
        }
        else
        {
            countdown -= Time.deltaTime;
        }
        resistorInCircuitInspectable = resistorInCircuit;
    }

    void PrepareWave()
    {
        state = Spawnstate.counting;
        countdown = timespan;

        // True only when the wave that just finished is the last one. Example with 3 waves: after
        // index 2, 3 > 2 starts the win check; after index 1, 2 > 2 does not.
        if (!disableWin && (next + 1 > waves.Count - 1))
        {
            // Polls once per second until no object tagged Bug is left, then loads the next level.
            StartCoroutine(Helpers.CheckRepeaditly(1, 
                () => GameObject.FindGameObjectsWithTag("Bug").Length == 0,
                () =>
                {
                    Debug.Log("Next Level");
                    StartCoroutine(LevelManager.Instance.loadNextLevel());
                }));
        }
        
        next++;
    }

    IEnumerator SpawnWave(Wave wave)
    {
        state = Spawnstate.spawning;

        foreach (var item in wave.enemies)
        {
            // Each spawned bug reports reaching the base to StealItem; this relies on the prefab
            // carrying a Bug component.
            SpawnEnemy(item).GetComponent<Bug>().BugReachesBaseCallback = StealItem;
            // The delay also follows the last enemy, so PrepareWave runs one delay after the final
            // spawn.
            yield return new WaitForSeconds(wave.delay);
        }
            
        PrepareWave();
    }

    GameObject SpawnEnemy(GameObject enemy)
    {
        return Instantiate(enemy, spawnpoint.position, spawnpoint.transform.rotation);
    }

    void StealItem()
    {
        // Only parts that are not placed on the board can be stolen.
        var list = new List<Item>();
        
        foreach (var item in draggables)
            if (!item.isPlaced)
                list.Add(item);

        if (list.Count > 0)
        {
            var i = new Random().Next(list.Count);
            Item stolen = list[i];
            list.RemoveAt(i);
            // Removing the item from draggables keeps later steals from picking a destroyed part.
            draggables.RemoveAt(draggables.FindIndex(item => item == stolen));
            Destroy(stolen.gameObject);

            Debug.Log("stealing " + stolen.name);
        }
        else
        {
            // With nothing left to steal, a bug reaching the base ends the game.
            Debug.Log("Game Over");
            gameOverController.showGameOverScreen();
        }
        
        
    }
    
    public void BuildConnection(Item item, Hole left, Hole right)
    {
        // build connection left & right
        left.inUse = true;
        right.inUse = true;

        Connection c = new Connection(item, left, right, false);
        item.ownConnection = c;
        left.ownConnection = c;
        right.ownConnection = c;
        // The handler is attached before AddConnection, so power changes from the breadboard's
        // immediate search already reach ResistorManagement.
        c.PowerStateChangedCallback += ResistorManagement;
        breadboard.AddConnection(c);
    }
    
    public void DestroyConnection(Item item, Hole left, Hole right)
    {
        // destroy connection left & right, reset fields (left.connection <-> right.connection, Connection/item)
        // Only the part's own holes are freed: its pins may rest on another part's holes, or have
        // lost theirs.
        if (item.ownConnection == null) return;
        left = item.ownConnection.holeOrig;
        right = item.ownConnection.holeGoal;
        if (left) left.inUse = false;
        if (right) right.inUse = false;
        // RemoveConnection runs while left.ownConnection is still set, and it resets and searches
        // all connections again, so other parts may lose power here.
        if (left) breadboard.RemoveConnection(left.ownConnection);
        item.ownConnection = null;
        if (left) left.ownConnection = null;
        if (right) right.ownConnection = null;
        // Clears the flag for a removed resistor even if its connection was never powered.
        if (item.resistor) resistorInCircuit = false;
    }

    private void ResistorManagement(Connection connection, Item item, bool power)
    {
        // Only resistor parts change the flag, and the latest power change of any resistor decides
        // it.
        if (item.resistor && power)
        {
            resistorInCircuit = true;
        } else if (item.resistor && !power)
        {
            resistorInCircuit = false;
        }
    }
}
