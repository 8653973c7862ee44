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
    /// This single flag is shared by all targets, so one enemy leaving stops the damage loops of
    /// every enemy still inside.
    /// </summary>
    private bool isDamaging = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Spider") || other.CompareTag("Enemy"))
        {
           isDamaging = true;
           // With no SpiderScript on the collider the coroutine gets null and ends without doing
           // damage.
           StartCoroutine(DamageOverTime(other.GetComponent<SpiderScript>()));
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
            isDamaging = false;
        }
    }

    private IEnumerator DamageOverTime(SpiderScript spider)
    {
        // The first hit lands only after damageInterval, so a target that leaves sooner takes no
        // damage.
        while (isDamaging == true && spider != null)
        {
            yield return new WaitForSeconds(damageInterval);
            // Checked again after the wait, so a target that left meanwhile takes no further hit.
            if (isDamaging == true && spider != null)
                spider.TakeDamageSpider(fireDamage);
        }
    }
}
