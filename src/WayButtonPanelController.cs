/*
 * Start wires two buttons: the way button shows the skills panel and the cancel button hides it.
 * Both button references must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class WayButtonPanelController : MonoBehaviour
{
    public GameObject artificialSkillsPanel;
    public Button wayButton;
    public Button cancelButton;

    private void Start()
    {
        wayButton.onClick.AddListener(OpenPanel);
        cancelButton.onClick.AddListener(ClosePanel);
    }

    private void OpenPanel()
    {
        artificialSkillsPanel.SetActive(true);
    }

    private void ClosePanel()
    {
        artificialSkillsPanel.SetActive(false);
    }
}
