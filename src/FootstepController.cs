/*
 * Checks each frame, with a short downward ray, for terrain under the object; PlayFootstepSound
 * plays the clip once.
 */
using UnityEngine;
using UnityEngine.AI;

public class FootstepController : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip footstepSound;
    public LayerMask terrainLayer;

    void Update()
    {
        CheckFootstepSound();
    }

    void CheckFootstepSound()
    {
        // Starting 0.1 up with length 0.3, the ray finds terrainLayer surfaces down to 0.2 below
        // the pivot.
        Vector3 rayStart = transform.position + Vector3.up * 0.1f;
        RaycastHit hit;
        bool isFootstepTriggered = Physics.Raycast(new Ray(rayStart, Vector3.down), out hit, 0.3f, terrainLayer);
    }

    void PlayFootstepSound()
    {
        if (audioSource != null && footstepSound != null)
        {
            audioSource.PlayOneShot(footstepSound);
        }
        else
        {
            Debug.LogWarning("audioSource or footstepSound is not assigned!");
        }
    }
}
