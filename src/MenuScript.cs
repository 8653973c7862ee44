/*
 * Runs the main menu. Start wires the Play and Quit buttons and loops the intro music on this
 * object's AudioSource. Play plays a click, shows a loading panel and loads the scene named
 * IntroMenu asynchronously, copying load progress into a slider each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
    public GameObject playButton;       // Play butonu
    public GameObject quitButton;       // Quit Game butonu
    public GameObject loadingPanel;     // Loading Panel
    public Slider loadingSlider;        // Yüzde progress bar
    public Image loadingImage;          // Görselin Image komponenti
    public AudioClip introMusic;        // Intro Menu müziği
    public AudioClip buttonClickSound;  // Buton tıklama sesi
    /// <summary>
    /// This AudioSource is fetched in Start, so it needs an AudioSource on the same object.
    /// </summary>
    private AudioSource audioSource;    // Arka plan müziği için AudioSource

    void Start()
    {
        playButton.GetComponent<Button>().onClick.AddListener(PlayGame);
        quitButton.GetComponent<Button>().onClick.AddListener(QuitGame);

        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = introMusic;
        audioSource.Play();
    }

    void PlayGame()
    {
        audioSource.PlayOneShot(buttonClickSound);
        loadingPanel.SetActive(true);
        StartCoroutine(LoadGameScene("IntroMenu"));
    }

    void QuitGame()
    {
        audioSource.PlayOneShot(buttonClickSound);
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }

    IEnumerator LoadGameScene(string sceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        while (!asyncLoad.isDone)
        {
            // progress is a 0 to 1 fraction, written straight into the slider value.
            loadingSlider.value = asyncLoad.progress;
            // Yielding null resumes next frame, giving one slider update per frame.
            yield return null;
        }

        loadingPanel.SetActive(false);
    }

    void OnDestroy()
    {
        // Stops the looping menu music when this object is destroyed, for example when a
        // single-mode scene load replaces this scene.
        audioSource.Stop();
    }
}
