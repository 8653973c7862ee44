using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's blade. Keeps the spiders and mutants touching its trigger, and ApplyDamage (called
/// from the swing's animation event) hits each of them with baseDamage, but only while attacking.
/// </summary>
public class Sword : MonoBehaviour
{
    [Header("Damage Settings")]
    public int baseDamage = 20; // Kılıç hasarı, level ve sword item ile artar

    private bool isAttacking = false;
    private readonly List<Collider> targets = new List<Collider>();

    public void SetAttacking(bool attacking)
    {
        isAttacking = attacking;
    }

    public void IncreaseBaseDamage(int amount)
    {
        baseDamage += amount;
        Debug.Log($"Sword base damage increased by {amount}. New damage: {baseDamage}");
    }

    /// <summary>
    /// A swing that lands after the button was released does no damage. Targets that were
    /// deactivated or destroyed since they entered are dropped first.
    /// </summary>
    public void ApplyDamage()
    {
        if (!isAttacking) return;

        targets.RemoveAll(target => target == null || !target.gameObject.activeInHierarchy);

        // A copy is walked, so a hit that kills or moves a target cannot upset the loop.
        foreach (Collider target in targets.ToArray())
        {
            if (target == null || !target.gameObject.activeInHierarchy) continue;

            Vector3 hitPosition = target.transform.position;

            SpiderScript spider = target.GetComponent<SpiderScript>();
            if (spider != null)
            {
                spider.TakeDamageSpider(baseDamage);
                PlayHitEffect(EffectType.SpiderHit, hitPosition);
                Debug.Log($"Sword hit a spider. Damage: {baseDamage}");
                continue;
            }

            DarkSpider darkSpider = target.GetComponent<DarkSpider>();
            if (darkSpider != null)
            {
                darkSpider.TakeDamageSpider(baseDamage);
                PlayHitEffect(EffectType.SpiderHit, hitPosition);
                Debug.Log($"Sword hit a dark spider. Damage: {baseDamage}");
                continue;
            }

            MutantController mutant = target.GetComponent<MutantController>();
            if (mutant != null)
            {
                mutant.TakeSwordDamage(baseDamage);
                PlayHitEffect(EffectType.EnemyHit, hitPosition);
                Debug.Log($"Sword hit the mutant. Damage: {baseDamage}");
            }
        }
    }

    private void PlayHitEffect(EffectType type, Vector3 position)
    {
        if (EffectManager.Instance != null)
        {
            EffectManager.Instance.PlayEffect(type, position);
        }
    }

    private bool IsTarget(Collider other)
    {
        return other.GetComponent<SpiderScript>() != null ||
               other.GetComponent<DarkSpider>() != null ||
               other.GetComponent<MutantController>() != null;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IsTarget(other) && !targets.Contains(other))
        {
            targets.Add(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        targets.Remove(other);
    }

    /// <summary>
    /// The holder is hidden when the weapon changes, and no exits arrive while it is hidden, so the
    /// list starts empty again.
    /// </summary>
    private void OnDisable()
    {
        targets.Clear();
        isAttacking = false;
    }
}
