/*
 * Runs a tower that damages nearby bugs of one victim type while its connection is powered. Each
 * frame Update sets sprites and animator flags, tints holes within damagerange, gathers matching
 * bugs in the same radius and hits them every 1/burnRate seconds; unpowered, it resets the timer,
 * stops sound and whitens every hole. Manager.resistorInCircuit decides damage strength, speaker
 * pitch, and whether an LED tower burns out after burnThoughTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerShooter : Item
{
    [Header("Tower Specifics")]
    public TowerShooterTypes type;
    public BugType victim;
    public Sprite turnedOff;
    public Sprite turnedOffPlaced;
    public Sprite turnedOnPlaced;
    public float burnThoughTime = 3f;
    public float damagerange = 1f;
    public float burnRate = 2f;
    public float burnForce = 2f;
    public float burnForceRestricted = 1f;

    protected List<Bug> targets = new List<Bug>();
    protected List<Hole> triggers = new List<Hole>();
    float shootingCountdown;
    float destroyingCountdown;
    public GameObject center;
    Animator animator;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(center.transform.position, damagerange);
    }

    public override void Start()
    {
        base.Start();

        // The burn-out timer is set only here, so an LED tower's unresisted powered time adds up
        // across power cycles.
        destroyingCountdown = burnThoughTime;
        animator = GetComponent<Animator>();
    }

    public virtual void Update()
    {
        if (type == TowerShooterTypes.speaker)
        {
            if (isPlaced)
                animator.SetBool("placed", true);
            else
                animator.SetBool("placed", false);

            if (Manager.resistorInCircuit)
                animator.SetBool("weakened", true);
            else
                animator.SetBool("weakened", false);
        }

        if (ownConnection != null && ownConnection.powered)
        {
            if (type == TowerShooterTypes.speaker)
            {
                animator.SetBool("on", true);
            }

            if (spriteRenderer.sprite != turnedOnPlaced)
                spriteRenderer.sprite = turnedOnPlaced;

            if(type == TowerShooterTypes.speaker)
            {
                AudioSource source = GetComponent<AudioSource>();

                if (source && !source.isPlaying)
                {
                    // Pitch is chosen only when playback starts, so toggling the resistor mid-clip
                    // keeps the old pitch until it restarts.
                    source.pitch = Manager.resistorInCircuit ? 1f : 1.6f;
                    source.Play();
                }
            }

            if (!Manager.resistorInCircuit && type == TowerShooterTypes.led)
            {
                // With burnThoughTime 3 the damaged sprite shows after about 1.5 s of unresisted
                // power and the tower is destroyed at about 3 s.
                if(destroyingCountdown <= 1.5)
                {
                    spriteRenderer.sprite = damagedSprite;
                }

                if(destroyingCountdown <= 0)
                {
                    ItemDestroyedCallback(this, collisionLeft, collisionRight);
                    Destroy(gameObject);
                }

                destroyingCountdown -= Time.deltaTime;
            }
                

            // Holes are scanned before the empty-target return so their tint updates even with no
            // bug in range.
            FindHoles();
            FindTargets();

            if (targets.Count == 0)
                return;

            // With burnRate 2 shots land every 0.5 s; the countdown stops while no target is in
            // range, so a late bug waits out the remaining time.
            if (shootingCountdown <= 0)
            {
                ShootTargets();
                shootingCountdown = 1f / burnRate;
            }
            shootingCountdown -= Time.deltaTime;

        }
        else
        {
            if (type == TowerShooterTypes.speaker)
            {
                animator.SetBool("on", false);
            }

            // Holding a full period here means a tower fires only after 1/burnRate seconds powered
            // with a target in range.
            shootingCountdown = 1f / burnRate;

            AudioSource source = GetComponent<AudioSource>();
            if (source)
            {
                source.Stop();
            }

            if (isPlaced)
            {
                if (spriteRenderer.sprite != turnedOffPlaced)
                    spriteRenderer.sprite = turnedOffPlaced;
            }
            else
            {
                if (spriteRenderer.sprite != turnedOff)
                    spriteRenderer.sprite = turnedOff;
            }

            // Undoes the red tint FindHoles applies.
            GameObject[] holes = GameObject.FindGameObjectsWithTag("Hole");

            foreach (GameObject hole in holes)
            {
                hole.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Rebuilds targets each call from every Bug-tagged object whose type equals victim and whose
    /// 3D distance from center is within damagerange.
    /// </summary>
    public void FindTargets()
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Bug");

        targets.Clear();

        foreach (GameObject obj in gameObjects)
        {

            Bug currTarget = obj.GetComponent<Bug>();

            if (currTarget.type != victim)
                continue;

            float dist = Vector3.Distance(center.transform.position, obj.transform.position);

            if (dist <= damagerange)
            {
                targets.Add(currTarget);
            }
        }
    }

    public void FindHoles()
    {
        GameObject[] allHoles = GameObject.FindGameObjectsWithTag("Hole");

        triggers.Clear();

        foreach (GameObject hole in allHoles)
        {

            if (!hole.GetComponent<Hole>())
                continue;

            float dist = Vector3.Distance(center.transform.position, hole.transform.position);

            if (dist <= damagerange)
            {
                triggers.Add(hole.GetComponent<Hole>());
            }
        }

        // Whitening all Hole-tagged objects before reddening those in range lets holes that left
        // the radius lose their tint.
        foreach (GameObject hole in allHoles)
        {
            hole.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        }

        foreach (Hole trigger in triggers)
        {
            trigger.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.59f, 0.2f, 0.2f);
        }
    }

    void ShootTargets()
    {
        foreach (Bug target in targets)
        {
            // Without a resistor every tower uses burnForce; with one, an LED keeps burnForce, a
            // speaker drops to burnForceRestricted and other types deal nothing.
            if (!Manager.resistorInCircuit)
            {
                target.GetDamage(burnForce);
                Debug.Log("strong");
            }
            else
            {
                if(type == TowerShooterTypes.led)
                {
                    target.GetDamage(burnForce);
                }

                if (type == TowerShooterTypes.speaker)
                {
                    target.GetDamage(burnForceRestricted);
                    Debug.Log("weak");
                }
            }
        }

    }
}
