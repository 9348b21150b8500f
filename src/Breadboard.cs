/*
 * Keeps each placed part's connection in one of nine lists, chosen by the column letter of its
 * origin hole, and works out which connections carry power. Every AddConnection and
 * RemoveConnection ends by calling CheckConnections. That method starts a depth-first search from
 * each connection in column A. A chain goes on from a connection's goal hole to the connections
 * whose origin lies in that same column. A connection is marked powered when such a chain leads
 * from it into the endrow column. Within this class the search only sets flags to true;
 * RemoveConnection clears them all before searching again.
 */
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

public class Breadboard : MonoBehaviour
{
    /// <summary>
    /// Column letter that counts as the powered end; a connection whose goal hole is in this column
    /// ends a search successfully.
    /// </summary>
    public string endrow = "E";
    public List<Hole> holes = new List<Hole>();
    /// <summary>
    /// Each list holds the connections whose origin hole is in that column; Helper reads the i-th
    /// entry when a search arrives in that column.
    /// </summary>
    [NotNull] public List<Connection> connectionsA = new List<Connection>();
    [NotNull] public List<Connection> connectionsB = new List<Connection>();
    [NotNull] public List<Connection> connectionsC = new List<Connection>();
    [NotNull] public List<Connection> connectionsD = new List<Connection>();
    [NotNull] public List<Connection> connectionsE = new List<Connection>();
    [NotNull] public List<Connection> connectionsF = new List<Connection>();
    [NotNull] public List<Connection> connectionsG = new List<Connection>();
    [NotNull] public List<Connection> connectionsH = new List<Connection>();
    [NotNull] public List<Connection> connectionsI = new List<Connection>();
    // The connections on the branch that the search is following now.
    private HashSet<Connection> path = new HashSet<Connection>();

    // Start is called before the first frame update
    void Start()
    {
        // Runs one search at startup for whatever the lists already hold.
        CheckConnections();
    }

    public void AddConnection([NotNull]Connection c)
    {
        switch (c.holeOrig.column)
        {
            case "A":
                connectionsA.Add(c);
                break;
            case "B":
                connectionsB.Add(c);
                break;
            case "C":
                connectionsC.Add(c);
                break;
            case "D":
                connectionsD.Add(c);
                break;
            case "E":
                connectionsE.Add(c);
                break;
            case "F":
                connectionsF.Add(c);
                break;
            case "G":
                connectionsG.Add(c);
                break;
            case "H":
                connectionsH.Add(c);
                break;
            case "I":
                connectionsI.Add(c);
                break;
        }

        // Searching again right away lets a chain completed by this part mark its connections
        // powered at once.
        CheckConnections();
    }

    /// <summary>
    /// Clears every powered flag, drops c from its list and searches again, so only connections
    /// still on a complete chain end up powered. Each flag that was true changes here, so its
    /// PowerStateChangedCallback fires during the reset.
    /// </summary>
    public void RemoveConnection([NotNull] Connection c)
    {
        // Disable power for all connections to identify real loose connections (this is kind of hacky, might break stuff)
        foreach (var item in connectionsA)
            item.powered = false;
        foreach (var item in connectionsB)
            item.powered = false;
        foreach (var item in connectionsC)
            item.powered = false;
        foreach (var item in connectionsD)
            item.powered = false;
        foreach (var item in connectionsE)
            item.powered = false;
        foreach (var item in connectionsF)
            item.powered = false;
        foreach (var item in connectionsG)
            item.powered = false;
        foreach (var item in connectionsH)
            item.powered = false;
        foreach (var item in connectionsI)
            item.powered = false;
        
        // An unmatched column, or a c that is not in its list, leaves the lists unchanged.
        switch (c.holeOrig.column)
        {
            case "A":
                connectionsA.Remove(c);
                break;
            case "B":
                connectionsB.Remove(c);
                break;
            case "C":
                connectionsC.Remove(c);
                break;
            case "D":
                connectionsD.Remove(c);
                break;
            case "E":
                connectionsE.Remove(c);
                break;
            case "F":
                connectionsF.Remove(c);
                break;
            case "G":
                connectionsG.Remove(c);
                break;
            case "H":
                connectionsH.Remove(c);
                break;
            case "I":
                connectionsI.Remove(c);
                break;
        }

        CheckConnections();
    }

    /// <summary>
    /// Only column A connections start a search, so a connection reachable only from other columns
    /// is not marked powered here. The logging loops below change no state.
    /// </summary>
    public void CheckConnections()
    {
        foreach (var item in connectionsA)
        {
            // Example with endrow "E": A1->B1 is in connectionsA and B1->E1 is in connectionsB.
            // RecursiveMagic(A1->B1, 0) gets connectionsB[0] from Helper, follows it and reaches
            // column E, so both become powered. The follow-up call with i = 1 gets null and stops.
            RecursiveMagic(item, 0);
        }
        
        foreach (var item in connectionsA)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsB)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsC)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsD)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsE)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsF)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsG)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsH)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
        foreach (var item in connectionsI)
            Debug.Log(item.holeOrig + " -> " + item.holeGoal + ": " + item.powered);
    }

    /// <summary>
    /// Depth-first search: c is powered when its goal hole is in the endrow column, or when any
    /// connection leaving that column reaches it. i is the index of the next candidate in that
    /// column's list; a candidate already on the branch would close a loop and is skipped.
    /// </summary>
    public bool RecursiveMagic(Connection c, int i)
    {
        // Only the goal hole's column letter is compared; its row plays no part.
        if (c.holeGoal.column == endrow)
        {
            c.powered = true;
            return true;
        }
        else
        {
            // The goal column's list is walked one index per call, so each candidate also costs
            // one recursion level.
            var connection = Helper(c.holeGoal, i);
            if (connection == null)
            {
                // Past the end of the list, or in a column Helper does not serve, there is no
                // further route from c.
                return false;
            }
            else if (path.Add(connection))
            {
                // The candidate stays in path only while its own subtree is searched. A loop on
                // the current branch is cut off, but the same connection can still be reached from
                // another branch.
                var reached = RecursiveMagic(connection, 0);
                path.Remove(connection);
                if (reached)
                {
                    c.powered = true;
                    // Parts in parallel: the rest of the column is searched too.
                    RecursiveMagic(c, i + 1);
                    // The parallel search's result is ignored because c is already known to reach
                    // endrow.
                    return true;
                }
            }

            // A candidate already on the branch, or one that failed, moves the search to the next
            // index in the same column.
            return RecursiveMagic(c, i + 1);
        }

    }

    // I know im sorry, this sucks
    public Connection Helper(Hole h, int i)
    {
        // Returns the i-th connection whose origin is in h's column, or null when i is past the
        // end. Column A has no case here, so a chain never continues into column A.
        Debug.Log(h.column + " / " + i);
        if (h.column == "B" && connectionsB.Count > i) return connectionsB[i];
        else if (h.column == "C" && connectionsC.Count > i) return connectionsC[i];
        else if (h.column == "D" && connectionsD.Count > i) return connectionsD[i];
        else if (h.column == "E" && connectionsE.Count > i) return connectionsE[i];
        else if (h.column == "F" && connectionsF.Count > i) return connectionsF[i];
        else if (h.column == "G" && connectionsG.Count > i) return connectionsG[i];
        else if (h.column == "H" && connectionsH.Count > i) return connectionsH[i];
        else if (h.column == "I" && connectionsI.Count > i) return connectionsI[i];
        else return null;
    }
}
