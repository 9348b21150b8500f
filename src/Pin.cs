/*
 * Forwards a pin's 2D trigger enter and exit events, together with the pin itself, to the
 * delegates that Item subscribes in its Start.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    public PinPosition position;
    public delegate void CollisionDetection(Pin collidable, Collider2D collision);
    public CollisionDetection CollisionEnter;
    public CollisionDetection CollisionExit;
    
    void OnTriggerEnter2D(Collider2D col)
    {
        CollisionEnter(this, col);
    }

    void OnTriggerExit2D(Collider2D col)
    {
        CollisionExit(this, col);
    }
}
