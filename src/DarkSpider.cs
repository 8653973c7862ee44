/*
 * Drives an enemy that walks toward an assigned player, attacks in range, takes damage and grants
 * experience on death. Update acts only once the inspector or SetPlayer supplies a player. Inside
 * detectionDistance it walks only while a downward ray finds ground within maxHeight; outside that
 * distance it eases back toward its start position. Damage lowers currentSpiderCan, and reaching
 * zero runs DieSpider once, which rewards the player's Ch40Controller and removes the spider after
 * one second.
 */
using UnityEngine;

public class DarkSpider : MonoBehaviour
{
    public Transform player;
    public float speed = 5f;
    public float detectionDistance = 100f;
    public float attackDistance = 5f;
    public float spiderDamage = 20f;
    public float maxSpiderCan = 100f;
    private Vector3 initialPosition;
    private float maxHeight = 2f;
    private float currentSpiderCan;
    public int expAmount = 10; // Experience granted when the spider dies

    [SerializeField] private Ch40Controller ch40Controller;
    public GameObject impactEffect;
    private Animator animator;
    private bool isPlayerDetected;
    private bool isDeadSpider;

    private void Start()
    {
        isPlayerDetected = false;
        animator = GetComponent<Animator>();
        currentSpiderCan = maxSpiderCan;
        // Found by the Player tag at start, replacing any inspector value; AttackSpider hits this
        // controller, while DieSpider rewards the one on player.
        ch40Controller = GameObject.FindGameObjectWithTag("Player").GetComponent<Ch40Controller>();
        initialPosition = transform.position;
    }

    private void Update()
    {
        if (player != null)
        {
            Vector3 lookingDirection = player.position - transform.position;
            // Dropping the vertical offset keeps turning and movement on the horizontal plane.
            lookingDirection.y = 0;
            lookingDirection.Normalize();

            float currentDist = Vector3.Distance(transform.position, player.position);
            if (!isPlayerDetected && currentDist <= detectionDistance)
            {
                // Move towards the player
                RaycastHit hit;
                // Ground check: the spider moves and animates only while something lies within
                // maxHeight (2) below its pivot; otherwise it stands idle where it is.
                if (Physics.Raycast(transform.position, Vector3.down, out hit, maxHeight))
                {
                    transform.Translate(lookingDirection * speed * Time.deltaTime, Space.World);
                    transform.rotation = Quaternion.LookRotation(lookingDirection);

                    animator.SetBool("isWalking", true); 

                    if (currentDist <= attackDistance)
                    {
                        animator.SetBool("isAttacking", true);
                    }
                    else
                    {
                        animator.SetBool("isAttacking", false);
                    }
                }
                else
                {
                    animator.SetBool("isWalking", false);
                    animator.SetBool("isAttacking", false);
                }
            }
            else
            {
                transform.Translate(Vector3.zero);
                // Out of range the spider snaps to world-identity rotation before easing home.
                transform.rotation = Quaternion.identity;

                animator.SetBool("isWalking", false);
                animator.SetBool("isAttacking", false);
                ReturnToInitialPosition();
            }
        }
    }

    private void ReturnToInitialPosition()
    {
        float distToPosition = Vector3.Distance(transform.position, initialPosition);
        float returnSpeed = 2f;
        if (distToPosition > 0.1f) 
        {
            // The factor 2 * deltaTime closes that share of the remaining gap each frame, so the
            // spider slows as it nears home; at 60 fps it covers about 3.3% of the distance per
            // frame, and it stops within 0.1.
            transform.position = Vector3.Lerp(transform.position, initialPosition, returnSpeed * Time.deltaTime);
        }
    }

    public void TakeDamageSpider(float damage)
    {
        // Health can drop below zero; the isDeadSpider flag in DieSpider keeps later hits from
        // running death or the reward again.
        currentSpiderCan -= damage;
        if (currentSpiderCan <= 0)
        {
            DieSpider();
        }
        Debug.Log("Spider Damage Taken: " + damage);
    }

    public void SetPlayer(Transform playerTransform)
    {
        player = playerTransform;
    }

    /// <summary>
    /// Deals spiderDamage to the cached controller and then spawns the impact effect; with no
    /// controller it returns before any effect.
    /// </summary>
    public void AttackSpider()
    {
        if (ch40Controller != null)
        {
            ch40Controller.TakeDamageCharacter(spiderDamage);
            Debug.Log("YOU TAKE DAMAGE: " + spiderDamage);

        }
        else
        {
            return;
        }

        if (impactEffect != null) 
        {
            Instantiate(impactEffect, transform.position, transform.rotation);
        }
    }

    private void DieSpider()
    {
        if (!isDeadSpider)
        {
            isDeadSpider = true;
            animator.SetBool("isDeadSpider", true);
            Debug.Log("Spider Died!");

            // Reference the Ch40Controller on the player
            Ch40Controller chController = player.GetComponent<Ch40Controller>();
            if (chController != null)
            {
                // The spider's expAmount is granted here.
                chController.GainExperience(expAmount); // Grant experience to the player
            }

            Destroy(gameObject, 1.0f);
        }
    }
}
