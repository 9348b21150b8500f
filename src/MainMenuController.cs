using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public Button button;
    // Start is called before the first frame update
    void Start()
    {
        // Logs every level name, then starts the next level.
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            LevelManager.Instance.getLevelNames().ForEach(Debug.Log);
            StartCoroutine(LevelManager.Instance.loadNextLevel());
        });
    }
}
