using UnityEngine;
using TMPro;

/// <summary>
/// Tooltip panel with a title and a message. Instance points to the last tooltip that ran Awake;
/// the panel starts hidden.
/// </summary>
public class TooltipUI : MonoBehaviour
{
    public static TooltipUI Instance;

    public GameObject tooltipPanel; // Tooltip paneli
    public TextMeshProUGUI titleText; // Başlık
    public TextMeshProUGUI messageText; // Açıklama

    private void Awake()
    {
        Instance = this;

        if (tooltipPanel != null)
        {
            tooltipPanel.SetActive(false);
        }
    }

    /// <summary>
    /// The panel is moved to the given screen position, which suits a screen-space overlay canvas.
    /// </summary>
    public void ShowTooltip(string title, string message, Vector3 screenPosition)
    {
        if (tooltipPanel == null) return;

        if (titleText != null) titleText.text = title;
        if (messageText != null) messageText.text = message;

        tooltipPanel.transform.position = screenPosition;
        tooltipPanel.SetActive(true);
    }

    public void HideTooltip()
    {
        if (tooltipPanel != null)
        {
            tooltipPanel.SetActive(false);
        }
    }
}
