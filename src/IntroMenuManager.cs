/*
 * Drives the intro menu. The play button hides the navigation and menu panels, shows the loading
 * panel and loads the game scene asynchronously while passing its progress to the slider. The quit
 * button loads another scene at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroMenuManager : MonoBehaviour
{

    public GameObject playGameButton, quitGameButton;
    public GameObject loadingGamePanel;
    public Slider loadingGameSlider;
    public Image loadingGameImage;

    public GameObject navBar;
    public GameObject magicPanel, itemPanel, landsPanel;

    private void Start()
    {
        playGameButton.GetComponent<Button>().onClick.AddListener(StartPlayGame);
        quitGameButton.GetComponent<Button>().onClick.AddListener(BackSceen);
    }

    void StartPlayGame()
    {
        // Panelleri kapat
        loadingGamePanel.SetActive(true);
        navBar.SetActive(false);
        if (magicPanel != null) magicPanel.SetActive(false);
        if (itemPanel != null) itemPanel.SetActive(false);
        if (landsPanel != null) landsPanel.SetActive(false);
        playGameButton.SetActive(false);
        quitGameButton.SetActive(false);

        StartCoroutine(LoadGameScene("GoatScene"));
    }

    void BackSceen()
    {
        SceneManager.LoadScene("A-SceenGoat/Scenes/OynaMenuCık");
    }


    IEnumerator LoadGameScene(string sceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        while (!asyncLoad.isDone)
        {
            // AsyncOperation.progress holds at 0.9 until the scene activates, so the slider
            // normally tops out near 0.9.
            loadingGameSlider.value = asyncLoad.progress;
            yield return null;
        }

        loadingGamePanel.SetActive(false);
    }
}
