/*
 * Scripts the second tutorial: entering s2 queues the first wave and, once bugs have appeared and
 * at most one remains, advances the tutorial and starts a second watch that advances it again when
 * no bugs are left. Entering s4 opens a new tower slot and queues the second wave after 15
 * seconds, also clearing manager.disableWin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTwo : MonoBehaviour
{
    public GameObject newTowerPlaceLeft;
    public GameObject newTowerPlaceRight;

    public Sprite newTowerSpriteLeft;
    public Sprite newTowerSpriteRight;

    public Manager manager;

    public List<Manager.Wave> waves;
    // Start is called before the first frame update
    void Start()
    {
        TutorialManager.TutorialEvent.AddListener("s4", addSlot);
        TutorialManager.TutorialEvent.AddListener("s2", (action) =>
        {
            if (action != StateChange.stateEnter)
                return;

            spawnFirstWave();
            var bugSeen = false;
            StartCoroutine(Helpers.CheckRepeaditly(1f,
                new Helpers.Check(() => {
                    // Waits until at most one bug is left once the wave has come, so two bugs lost
                    // within one poll do not stop the tutorial.
                    var count = GameObject.FindGameObjectsWithTag("Bug").Length;
                    bugSeen |= count > 0;
                    return bugSeen && count <= 1;
                })
                , () => {
                    TutorialManager.nextState();
                    CheckForZeroBugs();
                }
                ));
        });
    }

    delegate bool Check();

    /// <summary>
    /// Waits waitTime, tests check, and on the first true result calls TutorialManager.nextState
    /// itself and ends; a check that never turns true keeps the coroutine running until this object
    /// is destroyed or deactivated.
    /// </summary>
    IEnumerator CheckRepeaditly(float waitTime, Check check) {
        bool loop = true;
        while (loop) {
            Debug.Log("Loop");

            yield return new WaitForSeconds(waitTime);
            if (check()) {
                TutorialManager.nextState();
                loop = false;
            }
        }
    }

    private void CheckForZeroBugs() {
        StartCoroutine(CheckRepeaditly(1f,
                new Check(() => {
                    return GameObject.FindGameObjectsWithTag("Bug").Length == 0;
                })
                ));
    }

    private void addSlot(StateChange arg0)
    {
        if (arg0 != StateChange.stateEnter)
            return;

        newTowerPlaceLeft.GetComponent<SpriteRenderer>().sprite = newTowerSpriteLeft;
        newTowerPlaceRight.GetComponent<SpriteRenderer>().sprite = newTowerSpriteRight;

        // Only the left piece becomes a Tower hole; the right one changes sprite only.
        newTowerPlaceLeft.GetComponent<Hole>().holeType = HoleType.Tower;

        // Invoke finds the method by its name string, so renaming spawnSecondWave breaks the
        // delayed call without a compile error.
        Invoke("spawnSecondWave", 15f);
    }

    private void spawnFirstWave() {
        manager.waves.Add(waves[0]);
    }

    private void spawnSecondWave() {
        manager.waves.Add(waves[1]);
        manager.disableWin = false;
    }
}
