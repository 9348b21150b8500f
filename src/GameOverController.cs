/*
 * Wires the game-over screen's two buttons and keeps the screen hidden until showGameOverScreen is
 * called. Repeat reloads the current level through LevelManager, and exit quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{
    public Button repeat;
    public Button exit;
    public GameObject gameOverScreen;
    // Start is called before the first frame update
    void Start()
    {
        gameOverScreen.SetActive(false);
        repeat.onClick.AddListener(() =>
        {
            StartCoroutine(LevelManager.Instance.reloadCurrentLevel());
        });
        exit.onClick.AddListener(() =>
        {
            Application.Quit();
        });
    }

    public void showGameOverScreen()
    {
        gameOverScreen.SetActive(true);
    }
}
