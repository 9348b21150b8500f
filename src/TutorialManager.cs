using UnityEngine;

/// <summary>
/// Static access point for the tutorial; the animator reference is set by whichever instance starts
/// last.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    static TutorialEvent _tutorialEvent = new TutorialEvent();
    static Animator animator;

    public delegate void OnTextChange(string header, string body);
    public static event OnTextChange onTextChange;

    public static TutorialEvent TutorialEvent { 
        get {
            return _tutorialEvent; 
        }
    }

    // Set the next state by incrementing an index, which each state has.
    public static void nextState() {
        // States are chosen by the animator's "Index" integer; each call moves forward by exactly
        // one.
        int index = animator.GetInteger("Index");
        index++;
        animator.SetInteger("Index", index);
    }

    // Invokes the onTextChange Event to let the UI know that text has changed.
    public static void changeText(string header, string body) {
        // A null check is needed because invoking an event with no subscribers would throw.
        if (onTextChange != null)
            onTextChange(header, body);
    }

    // Start is called before the first frame update
    void Start() {
        animator = GetComponent<Animator>();
    }

    private void OnDestroy() {
        // The static event outlives scenes, so its listeners are cleared when this manager is
        // destroyed.
        _tutorialEvent.RemoveAllListeners();
    }
}
