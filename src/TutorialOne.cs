/*
 * Drives one tutorial's scene changes from TutorialManager events keyed "s2" and "s5". Entering
 * "s2" polls each second until either old LED is gone, then advances the tutorial; leaving "s2"
 * damages any old LEDs left. Entering "s5" shows the new parts and, 15 seconds later, queues the
 * first wave on the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TutorialOne : MonoBehaviour
{
    public Manager manager;

    public List<Manager.Wave> waves;

    public GameObject LEDoldOne;
    public GameObject LEDoldTwo;
    public GameObject LEDnewOne;
    public GameObject LEDnewTwo;
    public GameObject resistorNew;

    // Start is called before the first frame update
    void Start()
    {
        TutorialManager.TutorialEvent.AddListener("s2", oldChance);
        TutorialManager.TutorialEvent.AddListener("s5", newChance);
        TutorialManager.TutorialEvent.AddListener("s2", action =>
        {
            if (action == StateChange.stateEnter)
            {
                // The check runs only after each one-second wait, so advancing takes at least a
                // second.
                StartCoroutine(CheckRepeaditly(1, (() => LEDoldOne == null || LEDoldTwo == null)));
            }
        });
    }

    delegate bool Check();

    IEnumerator CheckRepeaditly(float waitTime, Check check)
    {
        var loop = true;
        while (loop)
        {
            Debug.Log("Loop");
            yield return new WaitForSeconds(waitTime);
            if (check())
            {
                // Each started coroutine advances the tutorial once; clearing loop then ends it.
                TutorialManager.nextState();
                loop = false;
            }
        }
    }

    private void oldChance(StateChange arg0)
    {
        if (arg0 == StateChange.stateLeave)
        {
            if (LEDoldOne != null)
            {
                LEDoldOne.GetComponent<Item>().GetDamage(100);
                LEDoldOne.GetComponent<Item>().GetDamage(100);
            }

            if (LEDoldTwo != null)
            {
                LEDoldTwo.GetComponent<Item>().GetDamage(100);
                LEDoldTwo.GetComponent<Item>().GetDamage(100);
            }
        }
    }

    private void newChance(StateChange arg0)
    {
        if (arg0 == StateChange.stateEnter)
        {
            LEDnewOne.gameObject.SetActive(true);
            LEDnewTwo.gameObject.SetActive(true);
            resistorNew.gameObject.SetActive(true);

            // Invoke finds the method by its name string, so renaming spawnBugs breaks this call.
            Invoke("spawnBugs", 15);
        }
    }

    private void spawnBugs()
    {
        // Only the first configured wave is queued; an empty waves list makes this throw.
        manager.waves.Add(waves[0]);
    }
}
