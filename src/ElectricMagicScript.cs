using System.Collections;
using System.Collections.Generic;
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
    /// Each spider inside has its own damage loop, kept by its collider, so a spider leaving stops
    /// only its own loop.
    /// </summary>
    private Dictionary<Collider, Coroutine> damageLoops = new Dictionary<Collider, Coroutine>();

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Spider"))
        {
            damageLoops[other] = StartCoroutine(DamageOverTime(other.GetComponent<SpiderScript>()));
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
            if (damageLoops.Remove(other, out Coroutine loop)) StopCoroutine(loop);
        }
    }

    private IEnumerator DamageOverTime(SpiderScript spider)
    {
        while (spider != null)
        {
            // The wait comes before the damage, so the first hit lands one interval after entry.
            yield return new WaitForSeconds(damageInterval);
            // Checked again after the wait, so a spider destroyed meanwhile takes no further hit.
            if (spider != null)
                spider.TakeDamageSpider(damageAmount);
        }
    }
}
