using UnityEngine;

/// <summary>
/// Experience orb that flies to its target and hands itself back to XPOrbPool on arrival. The
/// experience itself is given when the spider dies, not by the orb.
/// </summary>
public class XPOrb : MonoBehaviour
{
    public Transform target; // Orbun uçacağı hedef (player)
    public float speed = 5f;
    public float collectDistance = 0.5f; // Bu mesafede orb havuza döner

    public void Initialize(Transform target, float speed)
    {
        this.target = target;
        this.speed = speed;
    }

    void Update()
    {
        // An orb without a target has nowhere to go, so it goes straight back to the pool.
        if (target == null)
        {
            XPOrbPool.Instance.ReturnOrb(gameObject);
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, target.position) <= collectDistance)
        {
            XPOrbPool.Instance.ReturnOrb(gameObject);
        }
    }
}
