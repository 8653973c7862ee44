using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Damages any Spider or Enemy standing in the flame, and sets off gems and dry branches it
/// touches.
/// </summary>
public class FireFlameScript : MonoBehaviour
{
    public float fireDamage = 100f;
    public float damageInterval = 1f;
    
    /// <summary>
    /// Each target inside has its own damage loop, kept by its collider, so one enemy leaving
    /// stops only its own loop.
    /// </summary>
    private Dictionary<Collider, Coroutine> damageLoops = new Dictionary<Collider, Coroutine>();

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Spider") || other.CompareTag("Enemy"))
        {
           // With no SpiderScript on the collider the coroutine gets null and ends without doing
           // damage.
           damageLoops[other] = StartCoroutine(DamageOverTime(other.GetComponent<SpiderScript>()));
        }

        if (other.CompareTag("DataGemTrigger"))            
        {
            GemActivator gemActivator = other.GetComponent<GemActivator>();

            if (gemActivator != null)
            {
                Debug.Log("Data Gem setaktif");
                gemActivator.ActivateGems();            
            }
        }
        
        if (other.CompareTag("DryBranchs"))
        {
            DryBranchsBurnedCollider dryBranchsCollider = other.GetComponent<DryBranchsBurnedCollider>();
            
            if (dryBranchsCollider != null)
            {
                dryBranchsCollider.DryBranchsBurned(other);
                Debug.Log("DryBranchs nesnesi yok edilme işlemi başlatıldı!");
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Spider") || other.CompareTag("Enemy"))
        {
            if (damageLoops.Remove(other, out Coroutine loop)) StopCoroutine(loop);
        }
    }

    private IEnumerator DamageOverTime(SpiderScript spider)
    {
        // The first hit lands only after damageInterval, so a target that leaves sooner takes no
        // damage.
        while (spider != null)
        {
            yield return new WaitForSeconds(damageInterval);
            // Checked again after the wait, so a target destroyed meanwhile takes no further hit.
            if (spider != null)
                spider.TakeDamageSpider(fireDamage);
        }
    }
}
