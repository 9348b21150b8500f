using UnityEngine;

/// <summary>
/// Every child is a waypoint, in hierarchy order, and the static array is filled in Awake so bugs
/// can read it in Start.
/// </summary>
public class Path : MonoBehaviour
{
    public static Transform[] waypoints; // *.position *.rotation*wc
    
    // is called before the game start (before the first frame update)
    void Awake()
    {
        waypoints = new Transform[transform.childCount];
        for (int i = 0; i < waypoints.Length; i++)
        {
            waypoints[i] = transform.GetChild(i);
        }
    }
}
