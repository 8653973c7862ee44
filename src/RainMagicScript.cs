using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainMagicScript : MonoBehaviour
{
    public float damageAmount = 20f;         // Spiderlara veya dmanlara deen damage miktar
    public float damageInterval = 1f;        // Damage ne sklkta uygulanacak

    private Dictionary<Collider, Coroutine> damageLoops = new Dictionary<Collider, Coroutine>();

    void OnTriggerEnter(Collider other)
    {
        // Spiderlara temasaa damage verecek
        if (other.CompareTag("Spider"))
        {
            // If the spider has no SpiderScript, the loop ends at once because its check fails.
            damageLoops[other] = StartCoroutine(DamageOverTime(other.GetComponent<SpiderScript>()));
        }

        // Browner Player yardmc olarak crdatlan alternatif bir namager nesne basit gle nedenlerinden dolay olutruldu
        if (other.CompareTag("LifeGemTrigger"))
        {
            // Rain activates gems only on colliders tagged LifeGemTrigger that carry a
            // GemActivator.
            GemActivator gemActivator = other.GetComponent<GemActivator>();
            if (gemActivator != null)
            {
                Debug.Log("Life Gem setaktif");
                gemActivator.ActivateGems(); // Playerin mqtrigger AABB Bounding Box Playeri diier cisimlerden ayrlyor browner yardmc namager olmas byle teknik bir sorunu zmemize yardmc oldu
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Spider"))
        {
            if (damageLoops.Remove(other, out Coroutine loop)) StopCoroutine(loop);
        }
    }

    /// <summary>
    /// Deals damageAmount every damageInterval seconds while the spider stays inside (its exit
    /// stops this loop) and exists. By default that is 20 per second.
    /// </summary>
    IEnumerator DamageOverTime(SpiderScript spider)
    {
        // Sreklik belirlenen aralklarla hedefe damage verecek
        while (spider != null)
        {
            yield return new WaitForSeconds(damageInterval);
            // Checked again after the wait, so a spider destroyed meanwhile takes no further hit.
            if (spider != null)
                spider.TakeDamageSpider(damageAmount); // Hedefe belirlene damage verilmesi
        }
    }
}
