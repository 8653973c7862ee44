using System.Collections;
using UnityEngine;

/// <summary>
/// Deals damageAmount every damageInterval seconds to spiders inside the trigger, and activates
/// gems when it touches a PowerGemTrigger.
/// </summary>
public class ElectricMagicScript : MonoBehaviour
{
    public float damageAmount = 50f;
    public float damageInterval = 1f;
    /// <summary>
    /// One flag is shared by all spiders. Any spider leaving stops every damage loop at its next
    /// check.
    /// </summary>
    private bool isDamaging = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Spider"))
        {
            isDamaging = true;
            // Each entry starts its own loop, so re-entering can stack loops on the same spider.
            StartCoroutine(DamageOverTime(other.GetComponent<SpiderScript>()));
        }

        if (other.CompareTag("PowerGemTrigger"))
        {
            GemActivator gemActivator = other.GetComponent<GemActivator>();
            if (gemActivator != null)
            {
                Debug.Log("Power stone setaktif");
                gemActivator.ActivateGems();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Spider"))
        {
            isDamaging = false;
        }
    }

    private IEnumerator DamageOverTime(SpiderScript spider)
    {
        while (isDamaging && spider != null)
        {
            // The wait comes before the damage, so the first hit lands one interval after entry.
            yield return new WaitForSeconds(damageInterval);
            // Checked again after the wait, so a target that left meanwhile takes no further hit.
            if (isDamaging && spider != null)
                spider.TakeDamageSpider(damageAmount);
        }
    }
}
