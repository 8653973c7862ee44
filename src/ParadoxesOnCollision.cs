using UnityEngine;

public class ParadoxesOnCollision : MonoBehaviour
{
    public GameObject player; // Player objesini otomatik olarak atayacak
    public GameObject teleportPoint; // k pozisyon

    /// <summary>
    /// Only the assigned player object triggers the teleport. Other colliders are ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Player paradox alannn ierisine girdii anda atlyor
        if (other.gameObject == player)
        {
            Debug.Log("WAKE UP TO REALITY");

            // Playerin konumu
            player.transform.position = teleportPoint.transform.position;

            // Player Teleporttan sonra debug log
            Debug.Log("Player teleported to: " + teleportPoint.transform.position);

            // Player teleporttan sonra die npcleri itebilecek
            if (player.GetComponent<BasicRigidBodyPush>() != null)
            {
                // Teleporting turns pushing on, and this script never turns it off again.
                player.GetComponent<BasicRigidBodyPush>().canPush = true; // Player die npcleri itebilecek
            }
        }
    }
}
