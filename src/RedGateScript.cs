using UnityEngine;

/// <summary>
/// Opens by consuming requiredItem, either through Interact or by the player walking in, then
/// teleports to redGateOUTpoint.
/// </summary>
public class RedGateScript : MonoBehaviour, IInteractable
{

    [Header("Teleport Ayarları")]
    public Transform redGateOUTpoint; // Redgate ktnn balayaca konum

    public Item.ItemType requiredItem = Item.ItemType.Key; // Kapnn almas iin gerekli Item


    /// <summary>
    /// A null item is rejected. Only the item type is compared, not the name.
    /// </summary>
    public bool CanInteract(Item item)
    {
        // Interact edilebilir Itemlar kontrol edilir
        return item != null && item.itemType == requiredItem;
    }

    /// <summary>
    /// The teleport happens only when UseItemByType reports success. It moves the Ch40Controller
    /// object, whoever called this.
    /// </summary>
    public void Interact(Item item)
    {
        // Interact Itemlardan, envanterlerde kullanlanlar kontrol edilir ve kullanlr ( manyetik key da ayn)
        if (InventoryManager.Instance.UseItemByType(item.itemType))
        {

            // Red Gate'den k olduunda player teleport olacak bbol posiyonda
            TeleportPlayer(Ch40Controller.Instance.gameObject);
            Debug.Log($"{item.itemName} kullanıldı, kapı açıldı ve teleport yapıldı!");
        }
        else
        {
            Debug.Log($"{item.itemName} yok veya kullanılamaz, kapı açılamadı.");
        }
    }

    // Playeri teleport ettirecek

    void TeleportPlayer(GameObject player)
    {
        // A null player ends the teleport silently.
        if (player == null) return;

        // Redgate out konumunun u anki playerin pozisyonu olarak kabul edicek
        CharacterController characterController = player.GetComponent<CharacterController>();

        // Character Controller mevcut olursa devre d brakyoruz ki teleport dzgn almas gereksin solt dzgn almyor ynlen dvme
        if (characterController != null)
        {
            // An enabled CharacterController overrides direct transform changes. Disabling it
            // before the move and enabling it after keeps the new position.
            characterController.enabled =  false;
        }

        // Playeri Redgate Outtan karken tprade bulunacak pozisyona gnderiyoruz
        player.transform.position = redGateOUTpoint.position;

        // Browner teleport ettirdikten sonra Character Controllerden altrr
        if (characterController != null)
        {
            characterController.enabled = true;
        }


        // Redgate teleportlamayla ilgil elevik sesi
        if (AudioManager.Instance != null) 
        {
            // The sound plays at the destination because the position has already been updated.
            AudioManager.Instance.PlaySound(AudioManager.Instance.teleportSound, player.transform.position);
        }
    }

    // Trigger Playerda aynen alsn bu ilemden sonra
    void OnTriggerEnter(Collider other)
    {
        // Playera tepki veririz, onun dndaknde hibir interaction almaz
        if (!other.CompareTag("Player")) return;

        // Player redgateden"Key" ( manyetik interaction olursa  Otomatik atild) kullanlacak kapy alacak
        if (InventoryManager.Instance.UseItemByType(requiredItem))
        {
            // Walking in with the required item uses it up automatically. Without it, only a log
            // is written.
            TeleportPlayer(other.gameObject);
            Debug.Log($"{requiredItem} kullanıldı, kapı açıldı ve teleport yapıldı!");

        }
        else
        {
            Debug.Log($"{requiredItem} yok, kapı açılamaz.");
        }
    }
}
