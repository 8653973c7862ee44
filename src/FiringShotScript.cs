/*
 * Damages the first Spider- or Enemy-tagged collider it touches by firingDamage through its
 * SpiderScript, then stays inert.
 */
using UnityEngine;

public class FiringShotScript : MonoBehaviour
{
    public float firingDamage = 100f;
    public bool canDamage = true;

    private void OnTriggerEnter(Collider other)
    {
        if (canDamage == true)
        {
            if (other.CompareTag("Spider") || other.CompareTag("Enemy"))
            {
                DamageObject(other.gameObject);
                // Cleared even when the object has no SpiderScript, so any later contact does
                // nothing.
                canDamage = false;
            }
        }
    }

    private void DamageObject(GameObject obj)
    {
        SpiderScript spider = obj.GetComponent<SpiderScript>();
        if (spider != null)
        {
            spider.TakeDamageSpider(firingDamage);
        }
    }
}
