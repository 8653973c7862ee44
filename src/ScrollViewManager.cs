using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Sizes the scroll content to fit the mission text, so the scroll range matches the text length.
/// </summary>
public class ScrollViewManager : MonoBehaviour
{
    public TextMeshProUGUI missionDescriptionText; // Measger  gzkt
    public RectTransform contentRect; // Gzktn ift ayarlandnda

    void Start()
    {
        // Content height follows the text's preferred height, and the width is kept.
        UpdateContentSize();
    }

    // Content boyutunu dinamik hale getirme
    void UpdateContentSize()
    {
        // Measaj  ykseklii
        float textHeight = missionDescriptionText.preferredHeight;

        // Debug ile yylemelik texti gsterir
        Debug.Log("Text Height: " + textHeight);

        // Ierik ykseklii mesaj vericek srklenebilir element boyutlanacak
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, textHeight);

        // Debug bildirim Scroll view ierik guncellenince
        Debug.Log("Content Size Updated: " + contentRect.sizeDelta);
    }

    // Mesaj kutusunda aklamay gncelleme
    public void SetMissionDescription(string description)
    {
        missionDescriptionText.text = description;
        // The text is set before resizing so preferredHeight reflects the new string.
        UpdateContentSize();  // Daha sonra ykseklii gncelleyecek
    }
}
