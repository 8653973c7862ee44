using UnityEngine;

public class RockScript : MonoBehaviour
{
    [Header("Damage Settings")]
    public float rockDamage = 20f;
    public float knockbackForce = 20f; // Rockun spiderlere deme gc

    void OnTriggerEnter(Collider other)
    {
        // Site kayasna uygun olarak gt efektini buraya yazyoruz

        if (other.CompareTag("Spider"))
        {
            SpiderScript spider = other.GetComponent<SpiderScript>();
            // Inactive spiders take no damage and no push.
            if (spider != null && other.gameObject.activeInHierarchy)
            {
                spider.TakeDamageSpider(rockDamage);
                Rigidbody spiderRb = other.attachedRigidbody;

                if (spiderRb != null)
                {
                    // The push points from the rock's centre to the spider. Impulse mode treats
                    // knockbackForce as instant momentum, so heavier spiders move less.
                    Vector3 pushDirection = (other.transform.position - transform.position).normalized;
                    spiderRb.AddForce(pushDirection * knockbackForce, ForceMode.Impulse);
                }

                Debug.Log($"Rock hit a spider. Damage: {rockDamage}");
            }
        }

        else if (other.CompareTag("DarkGemTrigger"))
       { 
                // Rock activates gems only on colliders tagged DarkGemTrigger that carry a
                // GemActivator.
                GemActivator gemActivator = other.GetComponent<GemActivator>();
                if (gemActivator != null)
                {
                    Debug.Log("Dark Gem setaktif");
                    gemActivator.ActivateGems(); // Playerin mqtrigger AABB Bounding Box Playeri diier cisimlerden ayrlyor, rock yardmc olarak eklendi browner yardmc namager olmas byle teknik bir sorunu zmemize yardmc oldu
                }
            
        }
    }
}
