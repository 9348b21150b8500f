/*
 * Shows the tutorial text box: it fills or hides the header and body whenever
 * TutorialManager.onTextChange fires, and its button moves the tutorial animator one state
 * forward.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBoxController : MonoBehaviour
{
   public Text textBody;
   public Text textHeader;
   public GameObject hideElement;
   public Button button;

    // Start is called before the first frame update
    void Start()
    {
        button.onClick.AddListener(() => TutorialManager.nextState());

        TutorialManager.onTextChange += handelTextChange;

        hideElement.SetActive(false);
    }

    private void handelTextChange(string header, string body) {

        // An empty body, as StateBehaviour sends on exit, hides the box and blanks both fields
        // even if a header was passed.
        if(body != "") {
            hideElement.SetActive(true);
            textHeader.text = header;
            textBody.text = body;
        }
        else {
            hideElement.SetActive(false);
            textHeader.text = "";
            textBody.text = "";
        }
    }

    private void OnDestroy()
    {
        TutorialManager.onTextChange -= handelTextChange;
    }
}
