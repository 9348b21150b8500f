using UnityEngine;

/// <summary>
/// Attached to tutorial animator states; raises the named state event and handles text and pausing
/// on enter and exit.
/// </summary>
public class StateBehaviour : StateMachineBehaviour
{
    [Tooltip("The name of the state, which others can register.")]
    public string stateName;

    [TextArea]
    public string tutorialTextBody = "";
    public string tutorialTextHeader = "";
    public bool pauseGame = false;
    public bool showText = false;

    // Sends a Event with stateEnter
    // Calls changeText if showText is true
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        TutorialManager.TutorialEvent.Invoke(stateName, StateChange.stateEnter);

        if (showText) {
            TutorialManager.changeText(tutorialTextHeader, tutorialTextBody);
        }

        if (pauseGame) {
            // Pausing sets the global timeScale, so WaitForSeconds checks and Invoke timers also
            // stop until this state exits.
            Time.timeScale = 0;
        }
    }

    // Sends a Event with stateLeave
    // Clears the text if showText is true
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        TutorialManager.TutorialEvent.Invoke(stateName, StateChange.stateLeave);

        if (showText)
        {
            TutorialManager.changeText("", "");
        }

        if (pauseGame)
        {
            // Restores timeScale to 1, not to any value it held before.
            Time.timeScale = 1;
        }
    }
}
