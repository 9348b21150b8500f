/*
 * Binds tutorial states to gameplay: on entering s4 and s6 it waits until connectionsB has a
 * connection whose holeGoal column is "E" and connectionsA one whose column is "B", s4_1 and s6_1
 * append prepared waves to the manager, leaving s5 destroys every bug, and leaving s7 loads the
 * next level. Progress goes through TutorialManager.nextState, which steps the animator Index that
 * the StateBehaviours react to.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialSpawnManager : MonoBehaviour
{
    public Manager manager;
    public Breadboard breadboard;

    public List<Manager.Wave> waves;

    //Register to different states and set them to a certain task.
    void Start()
    {
        TutorialManager.TutorialEvent.AddListener("s4", checkFirstWiring);

        TutorialManager.TutorialEvent.AddListener("s4_1", (action) => {
            if (action != StateChange.stateEnter)
                return;

            // waves[0] is appended on every entry of s4_1, so re-entering the state queues it
            // again; the list needs at least one element.
            manager.waves.Add(waves[0]);
        });

        TutorialManager.TutorialEvent.AddListener("s5", (action) => {
            if (action == StateChange.stateLeave) {
                GameObject[] bugs = GameObject.FindGameObjectsWithTag("Bug");
                foreach (GameObject b in bugs) {
                    Destroy(b);
                }
            }
        });

        TutorialManager.TutorialEvent.AddListener("s6", checkSecondWiring);

        TutorialManager.TutorialEvent.AddListener("s6_1", spawnSecondWave);

        TutorialManager.TutorialEvent.AddListener("s7", (action) => {
            if (action == StateChange.stateLeave) {
                StartCoroutine(LevelManager.Instance.loadNextLevel());
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void checkFirstWiring(StateChange action) {
        Debug.Log("s4");
        if (action != StateChange.stateEnter)
            return;

        StartCoroutine(Helpers.CheckRepeaditly(1f,
               new Helpers.Check(() => {
                   // Both lists must hold a matching connection at the same check; once true, the
                   // callback advances the tutorial.
                   return (breadboard.connectionsB.Find((Connection connection) => connection.holeGoal.column == "E") != null && breadboard.connectionsA.Find((Connection connection) => connection.holeGoal.column == "B") != null);
               })
               , () => {
                   TutorialManager.nextState();
               }
               ));
    }

    private void checkSecondWiring(StateChange action) {
        Debug.Log("s4");
        if (action != StateChange.stateEnter)
            return;
            // Uses the same condition as checkFirstWiring.
            StartCoroutine(Helpers.CheckRepeaditly(1f,
               new Helpers.Check(() => {
                   return (breadboard.connectionsB.Find((Connection connection) => connection.holeGoal.column == "E") != null && breadboard.connectionsA.Find((Connection connection) => connection.holeGoal.column == "B") != null);
               })
               , () => {
                   TutorialManager.nextState();
               }
               ));
    }

    private void spawnSecondWave(StateChange action) {
        if (action != StateChange.stateEnter)
            return;

        // Needs at least two prepared waves.
        manager.waves.Add(waves[1]);
        // Disable Trigger so second state cannot be entered again
        GetComponent<CircleCollider2D>().enabled = false;
        StartCoroutine(Helpers.CheckRepeaditly(1f,
               new Helpers.Check(() => {
                   // Counts every Bug-tagged object in the scene, not only this wave's.
                   return GameObject.FindGameObjectsWithTag("Bug").Length == 0;
               })
               , () => {
                   TutorialManager.nextState();
               }
               ));
    }
}
