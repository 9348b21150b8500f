/*
 * Shows a slider only while a level is loading and updates it from LevelManager's OnLoading
 * progress events; the subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public Slider slider;
    
    // Start is called before the first frame update
    private void Start()
    {
        gameObject.SetActive(false);
        LevelManager.Instance.OnLoading += loading;
    }

    private void loading(float progress)
    {
        Debug.Log("progress: " + progress);
        gameObject.SetActive(true);
        // Sets the value without invoking onValueChanged.
        slider.SetValueWithoutNotify(progress);
    }

    private void OnDestroy()
    {
        LevelManager.Instance.OnLoading -= loading;
    }
}
