/*
 * Moves a bug along the shared Path.waypoints and stops to gnaw on any placed Circuit item it
 * touches. While blocked it calls the item's GetDamage once every 1/gnawRate seconds. On reaching
 * the second-to-last waypoint it invokes BugReachesBaseCallback, which Manager sets at spawn, and
 * at the last waypoint it removes itself. Damage to the bug lowers resistance, which is mirrored
 * to the Animator's damage parameter, and destroys the bug at zero or below.
 */
using UnityEngine;

public class Bug : MonoBehaviour
{
    public float speed = 10f;
    public float resistance = 10f;
    public float gnawRate = 2f; // gnaws per second
    public float gnawForce = 2f; // Gnawing damage per gnawRate
    private float gnawCountdown; // 1f / gnawrate = countdown //* Time.deltaTime bc no FPS limit

    public BugType type; // **Fly, Drone, Beetle
    
    private Transform target;
    private int current = 0;
    
    private bool blocked;
    private Item blocking;

    public delegate void BugReachesBase();
    public BugReachesBase BugReachesBaseCallback;

    private Animator animator;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        animator.SetFloat("damage", resistance);
        target = Path.waypoints[0];
    }

    void Update()
    {
        if (!blocked)
        {
            // Kept full while moving, so the first bite comes one whole interval after the bug is
            // blocked; with gnawRate 2 that is 0.5 s.
            gnawCountdown = 1f / gnawRate;
            Vector3 dir = target.position - transform.position;
            // The step stops at the waypoint, so a fast bug lands on it instead of overshooting.
            transform.Translate(dir.normalized * Mathf.Min(speed * Time.deltaTime, dir.magnitude), Space.World);
            
            // A zero vector gives no heading, so the facing is kept when the bug already sits on
            // the waypoint.
            if (dir != Vector3.zero)
            {
                transform.up = dir;
            }

            // Within 0.05 of the waypoint the bug heads for the next one.
            if (Vector3.Distance(transform.position, target.position) <= 0.05f)
            {
                GetNextWaypoint();
            }
        }
        else
        {
            if (gnawCountdown <= 0f)
            {
                GnawTargets();
                gnawCountdown = 1f / gnawRate;
            }

            // Counting down by frame time keeps the gnaw rate independent of frame rate.
            gnawCountdown -= Time.deltaTime;
        }
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        // stop and chew
        if (collision.gameObject.tag == "Circuit" && collision.GetComponent<Item>().isPlaced)
        {
            // Only a placed item blocks; a part still being dragged across the path lets the bug
            // pass.
            blocked = true;
            blocking = collision.gameObject.GetComponent<Item>();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // start moving again
        if (collision.gameObject.tag == "Circuit")
        {
            // Any Circuit collider leaving frees the bug, whichever item it was chewing.
            blocked = false;
            blocking = null;
        }
    }
    
    void GetNextWaypoint()
    {
        // Reaching the final waypoint ends the bug with no further callback.
        if (current >= Path.waypoints.Length - 1)
        {
            // Loose/End
            Destroy(gameObject);
            return;
        }

        // Example with 5 waypoints: arriving at index 3 fires the callback and the stealing
        // animation, then targets index 4; arriving at index 4 destroys the bug.
        if (current >= Path.waypoints.Length - 2)
        {
            BugReachesBaseCallback();
            animator.SetBool("stealing", true);
        }
        
        current++;
        target = Path.waypoints[current];
    }

    void GnawTargets()
    {
        blocking.GetDamage(gnawForce);
    }

    public void GetDamage(float damage)
    {
        resistance -= damage;
        animator.SetFloat("damage", resistance);
        
        // Unity defers Destroy to the end of the frame, so the rest of this frame's code still
        // runs on the bug.
        if (resistance <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
