/*
 * Pages through the LandInfo array, showing the current land's name, story, position and image,
 * and hides the image whenever the lands panel is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LandsPanelController : MonoBehaviour
{
    public LandInfo[] lands;
    public Text titleText;
    public Text descriptionText;
    public Text numberText;
    public Image landImageUI;

    public GameObject landsPanel;

    private int currentIndex = 0;

    void Start()
    {
        currentIndex = 0;
        Navigate(0);
    }

    public void Navigate(int direction)
    {
        // Adding lands.Length keeps the index non-negative for a step of -1: with 4 lands at index
        // 0, (4 + 0 - 1) % 4 gives 3.
        currentIndex = (lands.Length + currentIndex + direction) % lands.Length;

        titleText.text = lands[currentIndex].landName;
        descriptionText.text = lands[currentIndex].landStory;
        numberText.text = (currentIndex + 1) + " / " + lands.Length;

        // Update image
        landImageUI.sprite = lands[currentIndex].landImage;
    }

    void Update()
    {
        landImageUI.gameObject.SetActive(landsPanel.activeSelf);
    }
}
