/*
 * A placeable part that counts down bloatingTime while its connection is powered, then becomes
 * bloated and cuts its own power. While bloated it scans every frame for objects tagged Bug. Bugs
 * within damagerange of radiusPivot are collected, and if any bug lies within triggerrange of the
 * tower itself, all collected bugs and the tower are destroyed. The sprite shows how far the
 * countdown has gone, with one set for placed and one for unplaced states.
 */
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;

public class TowerExploder : Item
{
	public float damagerange = 2f;
	public float triggerrange = 1f;
	
	private float bloatingCountdown; // = bloatingtimevariable
	public float bloatingTime = 5f; // = 5s
	
	public float stateTwoTime = 3f; // = 3s
	public float stateThreeTime = 1.5f; // 1,5s

	private bool isBloated; //= false

	public GameObject radiusPivot;
	private List<Bug> targets = new List<Bug>();

	[Header("Tower Specifics")]
	public Sprite empty = null;
	public Sprite stateTwo = null;
	public Sprite stateThree = null;
	public Sprite stateBloated = null;
	public Sprite emptyPlaced = null;
	public Sprite stateTwoPlaced = null;
	public Sprite stateThreePlaced = null;
	public Sprite stateBloatedPlaced = null;
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(radiusPivot.transform.position, damagerange);
		Gizmos.DrawWireSphere(transform.position, triggerrange);
	}
	
	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();
		// The countdown runs only while powered, so an unpowered tower keeps its current stage.
		bloatingCountdown = bloatingTime;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		if (ownConnection != null && ownConnection.powered)
		{
			if (bloatingCountdown <= 0)
			{
				isBloated = true;
				// Turning power off fires the connection's callback and stops the countdown after
				// this frame's decrement.
				ownConnection.powered = false;
			}

			bloatingCountdown -= Time.deltaTime;
		}
		
		// Example with bloatingTime 5, stateTwoTime 3 and stateThreeTime 1.5: countdown 4 shows
		// empty, 2 shows stage two, 1 shows stage three, and 0 or below shows bloated. While
		// countdown stays at or below bloatingTime, one of these sprites replaces any damaged
		// sprite every frame.
		if (isPlaced)
		{
			if (bloatingCountdown <= 0)
			{
				spriteRenderer.sprite = stateBloatedPlaced;				
			}
			else if (bloatingCountdown <= stateThreeTime)
			{
				spriteRenderer.sprite = stateThreePlaced;
			}
			else if (bloatingCountdown <= stateTwoTime)
			{
				spriteRenderer.sprite = stateTwoPlaced;
			}
			else if (bloatingCountdown <= bloatingTime)
			{
				spriteRenderer.sprite = emptyPlaced;
			}
		}
		else
		{
			if (bloatingCountdown <= 0)
			{
				spriteRenderer.sprite = stateBloated;				
			}
			else if (bloatingCountdown <= stateThreeTime)
			{
				spriteRenderer.sprite = stateThree;
			}
			else if (bloatingCountdown <= stateTwoTime)
			{
				spriteRenderer.sprite = stateTwo;
			}
			else if (bloatingCountdown <= bloatingTime)
			{
				spriteRenderer.sprite = empty;
			}
		}

		if (isBloated)
		{
			FindTargets();			
		}
	}

	public void FindTargets()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Bug");
		// Targets are rebuilt from scratch on each scan, so bugs that left the radius are dropped.
		targets.Clear();
		bool triggered = false;
        
		foreach (var item in enemies)
		{
			var distance = Vector3.Distance(radiusPivot.transform.position, item.transform.position);
			
			if (distance <= damagerange)
			{
				targets.Add(item.GetComponent<Bug>());
			}

			// The tower fires only when a bug is close to the tower itself, but it hits everything
			// near radiusPivot.
			if (isBloated && Vector3.Distance(transform.position, item.transform.position) <= triggerrange)
			{
				triggered = true;
			}
		}

		if (triggered)
		{
			ShootTargets();
		}
	}

	private void ShootTargets()
	{
		foreach (var target in targets)
		{
			Destroy(target.gameObject);
		}
		
		// Reporting destruction first lets Manager free the tower's holes and connection before
		// the object goes.
		ItemDestroyedCallback(this, collisionLeft, collisionRight);
		Destroy(gameObject);
	}
}
