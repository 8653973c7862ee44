using UnityEngine;

/// <summary>
/// Supplies the title and description to readers through IReadableInfo. It shows a tooltip on hover
/// only when item is set.
/// </summary>
public class ObjectInfo : MonoBehaviour, IReadableInfo
{
    public string objeNameTitle;

    [TextArea(3, 10)]
    public string objeDescription;

    public Item item; // Tooltip iin eklenmi item

    public string GetTitle()
    {
        return objeNameTitle;
    }

    public string GetDescription()
    {
        return objeDescription;
    }

    // Tooltip gstericez buraya
    private void OnMouseEnter()
    {
        // OnMouseEnter needs a collider on this object. The tooltip is anchored at the object's
        // screen position, not at the cursor.
        if (item != null)
        {
            // Nesnenin ekran pozisyonunu al
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);

            // additionalInfo teki bilgiyi karta gre dzenlemek iin kullanlacak field
            string tooltipMessage = item.additionalInfo;

            // Bilgileri tooltip'e g
            TooltipUI.Instance.ShowTooltip(item.itemName, tooltipMessage, screenPosition);
        }
    }

    private void OnMouseExit()
    {
        // Hide is called even when no tooltip was shown.
        TooltipUI.Instance.HideTooltip();  // Tooltip'i gizle
    }
}
