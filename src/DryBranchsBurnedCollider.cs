/*
 * Plays a burn effect when DryBranchsBurned is called. It activates the assigned effect object and
 * plays the first ParticleSystem found under it. burnSound plays two seconds later through an
 * AudioSource added in Start, and the other collider's GameObject is destroyed after eight
 * seconds.
 */
using UnityEngine;

public class DryBranchsBurnedCollider : MonoBehaviour
{
    public GameObject destructionEffectObject;
    public AudioClip burnSound;
    private AudioSource audioSource;

    private void Start()
    {
        // A fresh AudioSource is added rather than fetched, so each instance has its own.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = burnSound;   
    }
    public void DryBranchsBurned(Collider other) 
    {
        if (destructionEffectObject == null)
        {
            Debug.LogError("Destruction effect GameObject is not assigned!");
            return;
        }

        destructionEffectObject.SetActive(true);

        ParticleSystem particleSystem = destructionEffectObject.GetComponentInChildren<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.Play();
            Debug.Log("Particle effect played locally.");
        }
        else
        {
            Debug.LogWarning("No ParticleSystem component found on the destructionEffectObject or its children.");
        }

        StartCoroutine(PlaySoundAfterDelay(2f));
        // Both coroutines run on this component, so deactivating this GameObject before they
        // finish cancels the sound and the destruction.
        StartCoroutine(DestroyAfterDelay(other.gameObject, 8f));
    }

    private System.Collections.IEnumerator PlaySoundAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (audioSource != null && burnSound != null)
        {
            audioSource.PlayOneShot(burnSound);
            Debug.Log("Burn sound played after delay.");
        }
        else
        {
            Debug.LogWarning("AudioSource or burnSound is not assigned.");
        }
    }

    private System.Collections.IEnumerator DestroyAfterDelay(GameObject targetObject, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (targetObject != null)
        {
            Destroy(targetObject);
            Debug.Log("DryBranchsBlock yok edildi.");
        }
    }
}
