using UnityEngine;

/// <summary>
/// Example listener that is shown only while state "s2" is active.
/// </summary>
public class ExampleObj : MonoBehaviour{
    // Start is called before the first frame update

    private void Start() {
        // Register Event (Could probably be done in Inspector)
        TutorialManager.TutorialEvent.AddListener("s2", (action) => {
            // Any event other than stateEnter hides the object.
            if (action == StateChange.stateEnter) {
                Debug.Log("ExampleObj entered");
                gameObject.SetActive(true);
            }
            else  {
                Debug.Log("ExampleObj exit");
                gameObject.SetActive(false);
            }
        });

        Debug.Log("Registered!");

        // Hidden after registering, so the listener survives while the object waits for "s2".
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        
    }
    
}
