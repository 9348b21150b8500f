/*
 * Per-hole data that Manager and Breadboard read and write when parts are placed.
 */
using UnityEngine;
using JetBrains.Annotations;

public class Hole : MonoBehaviour
{
    public HoleType holeType;
    public string column;
    public int row;
    public bool inUse;
    
    [CanBeNull] public Connection ownConnection;
}
