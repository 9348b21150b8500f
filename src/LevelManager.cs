using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the levels in build order; one instance is kept across scene loads and reports the loading
/// progress.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    public delegate void Loading(float progress);
    public event Loading OnLoading;

    void Awake()
    {
        // A copy that arrives with a later scene removes itself, so the first one stays.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public List<string> getLevelNames()
    {
        var names = new List<string>();
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            names.Add(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i)));
        return names;
    }

    public IEnumerator loadNextLevel()
    {
        int next = SceneManager.GetActiveScene().buildIndex + 1;
        // Past the last scene the game goes back to the first one, the main menu.
        return loadLevel(next < SceneManager.sceneCountInBuildSettings ? next : 0);
    }

    public IEnumerator reloadCurrentLevel()
    {
        return loadLevel(SceneManager.GetActiveScene().buildIndex);
    }

    // Reports the progress every frame until the scene is in.
    IEnumerator loadLevel(int index)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(index);
        while (!operation.isDone)
        {
            if (OnLoading != null)
                OnLoading(operation.progress);
            yield return null;
        }
    }
}
