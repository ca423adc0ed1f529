/*
 * Switches from the start screen to the in-game screens, then starts the level.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour
{
    public LevelManager levelManager;

    public GameObject startPanel, igPanel, inputPanel;

    void Awake()
    {
        startPanel.SetActive(true);
        // igPanel is left as it was set in the scene.
        inputPanel.SetActive(false);
    }

    public void OnLevelStart()
    {
        startPanel.SetActive(false);
        igPanel.SetActive(true);
        inputPanel.SetActive(true);
        levelManager.StartLevel();
    }
}
