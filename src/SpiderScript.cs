/*
 * Drives one pooled spider enemy. SpiderSystem calls OnSpawn to place it on the NavMesh and reset
 * its health and animator. Each frame, Update then chooses between attacking, chasing the player
 * and walking back home by comparing squared distances. While the object is enabled, a coroutine
 * checks every navMeshCheckInterval seconds whether the player stands near the NavMesh, and Update
 * retreats when that check fails or the player crouches. Lethal damage runs Die, which raises
 * static events, spawns an XP orb and, after a delay, hands the object back to SpiderSystem to be
 * deactivated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class SpiderScript : MonoBehaviour
{
    
    /// <summary>
    /// Assigned by SpiderSystem at pool creation and again in OnSpawn; Die, ReturnToPool and
    /// ForceDespawnToPool call back into it, so those paths require it to be set.
    /// </summary>
    [HideInInspector] public SpiderSystem system;

    [Header("Stats")]
    [SerializeField] private float detectionDistance = 100f;
    [SerializeField] private float attackDistance = 5f;
    [SerializeField] private float spiderDamage = 20f;
    [SerializeField] private float maxSpiderHealth = 100f;
    [SerializeField] private int expAmount = 10;
    /// <summary>
    /// Written only by CheckNavMeshRoutine; it starts true so the spider can chase before the first
    /// sample completes.
    /// </summary>
    private bool playerOnNavMesh = true;
    
    public float Speed { get; private set; } = 5f;

    [Header("NavMesh")]
    [SerializeField] private float navMeshCheckInterval = 0.5f;
    [SerializeField] private float navMeshCheckRadius = 2f;
    [SerializeField] private float returnSpeed = 2f;
    
    [Header("References")]
    [SerializeField] private Transform player;
    [SerializeField] private GameObject damageIndicatorPrefab;

    [Header("Death Settings")]
    [SerializeField] private float deathDelaySeconds = 1f;
    
    private float currentHealth;
    
    private Animator animator;
    private bool isDead = false;
    /// <summary>
    /// Home point used for retreats and for the warp on despawn; OnSpawn replaces it with the
    /// NavMesh-snapped spawn position.
    /// </summary>
    private Vector3 initialPosition;
    /// <summary>
    /// Found on the player Transform in SetPlayer; while it is null, crouch checks and AttackSpider
    /// do nothing.
    /// </summary>
    private Ch40Controller playerController;
    
    private NavMeshAgent agent;
    
    /// <summary>
    /// Both waits are built once in Start and reused on every yield, so changing the interval
    /// fields after Start has no effect.
    /// </summary>
    private WaitForSeconds deathDelay;
    private WaitForSeconds navMeshCheckDelay;
    
    /// <summary>
    /// Last walking value sent to the animator, so SetAnimState writes the bool only when it
    /// changes.
    /// </summary>
    private bool wasWalking = false;

    /// <summary>
    /// These hashed names must match the parameters in the Animator controller.
    /// </summary>
    private static readonly int IsWalkingHash    = Animator.StringToHash("isWalking");
    private static readonly int IsAttackingHash  = Animator.StringToHash("isAttacking");
    private static readonly int IsDeadSpiderHash = Animator.StringToHash("isDeadSpider");
    private static readonly int AttackTriggerHash= Animator.StringToHash("isTriggerAttack");

    /// <summary>
    /// Kept so OnDisable can stop the routine and a later OnEnable starts exactly one new copy.
    /// </summary>
    private Coroutine navMeshRoutine;

    /// <summary>
    /// Static, so one subscriber hears every spider; the arguments are the spider's position and
    /// the damage amount.
    /// </summary>
    public static event System.Action<Vector3, float> OnSpiderDamaged;
    public static event System.Action<int> OnSpiderDied;

    /// <summary>
    /// On the first spawn, OnSpawn runs before Start, which is why OnSpawn fetches the components
    /// itself; Start then rewrites the position and health with the same values.
    /// </summary>
    private void Start()
    {
        animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        initialPosition = transform.position;
        currentHealth = maxSpiderHealth;
        
        deathDelay = new WaitForSeconds(deathDelaySeconds);
        navMeshCheckDelay = new WaitForSeconds(navMeshCheckInterval);
    }

    private void OnEnable()
    {
        if (navMeshRoutine == null)
            navMeshRoutine = StartCoroutine(CheckNavMeshRoutine());
    }

    private void OnDisable()
    {
        if (navMeshRoutine != null)
        {
            StopCoroutine(navMeshRoutine);
            navMeshRoutine = null;
        }
    }

    /// <summary>
    /// Order matters: warp and state reset come first, then activation, and the animator reset
    /// comes last because ResetAnimator returns early while the object is inactive.
    /// </summary>
    public void OnSpawn(Vector3 spawnPos, Transform playerTransform, SpiderSystem sys)
    {
        system = sys;

        SetPlayer(playerTransform);

        // GetComponent'lar guard'lı zaten, sadece null ise çağır
        if (agent == null)
            agent = GetComponent<NavMeshAgent>();
        if (animator == null)
            animator = GetComponent<Animator>();

        spawnPos = GetNavMeshPosition(spawnPos);
        SetupAgent(spawnPos);

        ResetSpiderState();

        gameObject.SetActive(true);

        ResetAnimator();
    }

    private Vector3 GetNavMeshPosition(Vector3 pos)
    {
        // The point is raised one unit, then snapped within 20 units; for example, ground at y=0
        // is sampled from y=1. On failure the raised point is returned unchanged.
        pos.y += 1f;
        if (NavMesh.SamplePosition(pos, out NavMeshHit hit, 20f, NavMesh.AllAreas))
            return hit.position;

        Debug.LogWarning($"Spawn pozisyonu NavMesh üzerinde değil: {pos}");
        return pos;
    }

    private void SetupAgent(Vector3 pos)
    {
        if (agent == null) return;

        // Warp moves the agent without pathfinding; ResetPath is only valid on a NavMesh, hence
        // the check.
        agent.Warp(pos);
        if (agent.isOnNavMesh)
            agent.ResetPath();
    }

    private void ResetSpiderState()
    {
        isDead = false;
        currentHealth = maxSpiderHealth;
        initialPosition = agent != null ? agent.transform.position : transform.position;
        wasWalking = false;
    }

    private void ResetAnimator()
    {
        if (animator == null || !gameObject.activeInHierarchy) return;

        // Rebind plus Update(0) put the animator back in its default state at once, before the
        // parameters are cleared explicitly.
        animator.Rebind();
        animator.Update(0f);

        animator.SetBool(IsDeadSpiderHash, false);
        animator.SetBool(IsWalkingHash, false);
        animator.SetBool(IsAttackingHash, false);
        animator.ResetTrigger(AttackTriggerHash);
    }

    public void SetPlayer(Transform playerTransform)
    {
        player = playerTransform;
        if (player != null)
            playerController = player.GetComponent<Ch40Controller>();
    }

    private void Update()
    {
        // A dead spider ignores everything until ReturnToPool clears isDead.
        if (isDead || player == null || agent == null) return;

        if (playerController != null && playerController.isCrouching)
        {
            ReturnToInitialPosition();
            SetAnimState(walk: false, attack: false);
            return;
        }

        if (!playerOnNavMesh)
        {
            ReturnToInitialPosition();
            SetAnimState(walk: false, attack: false);
            return;
        }

        // sqrMagnitude: Vector3.Distance'taki sqrt'tan kaçın, 60fps × örümcek sayısı
        float sqrDist   = (transform.position - player.position).sqrMagnitude;
        float sqrAttack = attackDistance * attackDistance;
        float sqrDetect = detectionDistance * detectionDistance;

        if (sqrDist <= sqrAttack)
        {
            SetAnimState(walk: false, attack: true);
        }
        else if (sqrDist <= sqrDetect)
        {
            FollowPlayer();
        }
        else
        {
            SetAnimState(walk: false, attack: false);
            ReturnToInitialPosition();
        }
    }

    /// <summary>
    /// Loops until OnDisable stops it.
    /// </summary>
    private IEnumerator CheckNavMeshRoutine()
    {
        while (true)
        {
            if (player != null)
                playerOnNavMesh = NavMesh.SamplePosition(player.position, out _, navMeshCheckRadius, NavMesh.AllAreas);
            // Before Start has built navMeshCheckDelay, this yields null and waits one frame.
            yield return navMeshCheckDelay;
        }
    }

    private void FollowPlayer()
    {
        if (agent != null && agent.isOnNavMesh)
        {
            agent.SetDestination(player.position);
            SetAnimState(walk: true, attack: false);
        }
    }

    private void ReturnToInitialPosition()
    {
        if (agent != null && agent.isOnNavMesh)
            agent.SetDestination(initialPosition);
        else
            transform.position = Vector3.Lerp(transform.position, initialPosition, returnSpeed * Time.deltaTime);
    }

    public static event System.Action<Vector3> OnSpiderAttack;
    
    /// <summary>
    /// Applies spiderDamage to the player controller and raises OnSpiderAttack; it does nothing
    /// when dead or when no controller was found.
    /// </summary>
    public void AttackSpider()
    {
        if (playerController != null && !isDead)
        {
            playerController.TakeDamageCharacter(spiderDamage);
            OnSpiderAttack?.Invoke(transform.position);
        }
    }

    public void TakeDamageSpider(float dmg)
    {
        if (isDead)
        {
            return;
        }
        currentHealth -= dmg;
        
        // Fires before the death check, so the killing hit is reported as well.
        OnSpiderDamaged?.Invoke(transform.position, dmg);
        
        if (currentHealth <= 0f)
            Die();
    }

    private void Die()
    {
        // Guards against a second death, for example from several hits in one frame.
        if (isDead) return;
        isDead = true;

        if (animator != null)
            animator.SetBool(IsDeadSpiderHash, true);

        OnSpiderDied?.Invoke(expAmount);

        if (player != null)
            XPOrbPool.Instance.SpawnOrb(transform.position, player);

        // Coroutines cannot start on an inactive object, so an inactive spider is only removed
        // from the active set.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ReturnToPool());
        else
        {
            system.SpiderDied(gameObject);
        }
    }

    private IEnumerator ReturnToPool()
    {
        // The dead bool stays set for deathDelay seconds before the state is cleared.
        yield return deathDelay;

        if (agent != null && agent.isOnNavMesh)
        {
            agent.ResetPath();
            agent.Warp(initialPosition);
        }
        currentHealth = maxSpiderHealth;
        isDead = false;
        
        
        if (animator != null)
        {
            animator.SetBool(IsDeadSpiderHash, false);
            SetAnimState(walk: false, attack: false);
            animator.ResetTrigger(AttackTriggerHash);
        }
        
        // Removing the spider from the active set before deactivating it lets the wave loop count
        // the free slot.
        system.SpiderDied(gameObject);

        system.ReturnSpiderToPool(gameObject);
    }

    /// <summary>
    /// Immediate counterpart of ReturnToPool, used by SpiderSystem.DespawnAllActive; it raises no
    /// events and spawns no orb.
    /// </summary>
    public void ForceDespawnToPool()
    {
        if (agent != null && agent.isOnNavMesh)
        {
            agent.ResetPath();
            agent.Warp(initialPosition);
        }

        isDead = false;
        currentHealth = maxSpiderHealth;

        if (animator != null)
        {
            animator.Rebind();
            animator.Update(0f);
            animator.SetBool(IsDeadSpiderHash, false);
            animator.SetBool(IsWalkingHash, false);
            animator.SetBool(IsAttackingHash, false);
            animator.ResetTrigger(AttackTriggerHash);
        }

        system.SpiderDied(gameObject);
        system.ReturnSpiderToPool(gameObject);
    }

    private void SetAnimState(bool walk, bool attack)
    {
        if (animator == null) return;

        if (walk != wasWalking)
        {
            animator.SetBool(IsWalkingHash, walk);
            wasWalking = walk;
        }

        if (attack)
        {
            // The trigger is fired only when the base layer is not already in the "attack1" state,
            // so a running attack is not restarted.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("attack1"))
            {
                animator.ResetTrigger(AttackTriggerHash);
                animator.SetTrigger(AttackTriggerHash);
            }
        }
        else
        {
            // Clearing the trigger stops an attack that was queued but has not played yet from
            // starting after the spider stops attacking.
            animator.ResetTrigger(AttackTriggerHash);
        }

        animator.SetBool(IsAttackingHash, attack);
    }
}
