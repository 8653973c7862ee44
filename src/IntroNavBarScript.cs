/*
 * Shows at most one of three intro panels: all three start hidden, and OnButtonClick activates the
 * panel matching a button name and hides the other two.
 */
using UnityEngine;

public class IntroNavBarScript : MonoBehaviour
{
    public GameObject magicPanel;  // Magic Panel
    public GameObject itemPanel;  // Item Panel
    public GameObject landsPanel;  // Lands Panel

    private void Start()
    {
        magicPanel.SetActive(false);
        itemPanel.SetActive(false);
        landsPanel.SetActive(false);
    }

    /// <summary>
    /// The name must match exactly, case included; any other string only logs an error and leaves
    /// the panels as they were.
    /// </summary>
    public void OnButtonClick(string panelName)
    {
        switch (panelName)
        {
            case "MagicButton":
                magicPanel.SetActive(true);
                itemPanel.SetActive(false);
                landsPanel.SetActive(false);
                break;
            case "ItemButton":
                magicPanel.SetActive(false);
                itemPanel.SetActive(true);
                landsPanel.SetActive(false);
                break;
            case "LandsButton":
                magicPanel.SetActive(false);
                itemPanel.SetActive(false);
                landsPanel.SetActive(true);
                break;
            default:
                Debug.LogError("Bilinmeyen panel ismi: " + panelName);
                break;
        }
    }
}
