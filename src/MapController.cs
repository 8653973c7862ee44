/*
 * Hides the map panel at start and toggles it on each click of the map button, tracking the state
 * in isMapActive instead of reading the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
    public GameObject mapPanel;
    public Button mapButton;

    private bool isMapActive = false;

    void Start()
    {
        mapPanel.SetActive(false);
        mapButton.onClick.AddListener(ToggleMapPanel);
    }

    void ToggleMapPanel()
    {
        isMapActive = !isMapActive;
        mapPanel.SetActive(isMapActive);
    }
}
