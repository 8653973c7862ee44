using System.Collections;
using UnityEngine;

/// <summary>
/// Melee enemy: sprints toward the player when far, walks closer, attacks within hook-punch range,
/// takes sword damage and dies.
/// </summary>
public class MutantController : MonoBehaviour
{
    private Ch40Controller ch40Controller;
    public int maxHealthMutant = 200;       // Mutant'ın maksimum sağlığı
    /// <summary>
    /// Start overwrites the Inspector value with maxHealthMutant, so the starting health always
    /// equals the maximum.
    /// </summary>
    public float currentHealthMutant = 200; // Mutant'ın mevcut sağlığı

    public float detectionRadius = 11f;  // Mutant'ın oyuncuyu algılama mesafesi
    public float followRange = 10f;      // Mutant'ın oyuncuyu takip ettiği mesafe
    public float attackRange = 2f;       // Mutant'ın saldırı menzili
    public float walkSpeed = 4f;         // Mutant'ın yürüme hızı
    public float sprintSpeed = 6f;       // Mutant'ın koşma hızı
    public float defaultSpeed = 5f;      // Varsayılan hız eklenebilir

    public Transform playerTransform;    // Oyuncunun pozisyonu
    private Animator mutantAnimator;      // Mutantın animasyonları

    public int damageAmount = 50;        // Damage
    public int hookPunchDamage = 100;    // Hook punch Damage
    public float hookPunchRange = 3f;    // Hook punch yapacağı menzil

    public float knockbackForce = 2f;    // Geri itme kuvveti
    private bool hasDied = false;        // Mutantın hayatı.

    public GameObject damageIndicatorPrefab;  // Hasar göstergesi prefab

    void Start()
    {
        currentHealthMutant = maxHealthMutant;                       // Mutantın sağlığı burada kontrol ediliyor.
        mutantAnimator = GetComponent<Animator>();                  // Mutantın Objectine bağlı Animatorunu çağırıyoruz

        // Read once at Start; if Ch40Controller.Instance is not yet set at that point, the
        // dead-player check in Update is skipped.
        ch40Controller = Ch40Controller.Instance;

    }

    void Update()
    {
        // Without a player reference, or after death, the mutant neither moves nor attacks.
        if (playerTransform == null || hasDied) return; //Mutantın hareket etmesini durduruyoruz

        if (ch40Controller != null && ch40Controller.IsCharacterDead)
        {
            TriggerCheeringAnimation();
            return; // Oyuncu öldüğünde düşman hareket etmeyi durdurur
        }

        // Düşman ve oyuncu arasındaki mesafeyi kontrol et
        CheckPlayerDistance();

        // Health can also drop through TakeSwordDamage; Die guards itself with hasDied, so the
        // repeated call is harmless.
        if (currentHealthMutant <= 0)
        {
            Die();
        }

        // Atak animasyonları
        HandleAttackAnimations();
    }

    void TriggerCheeringAnimation()
    {
        // Karakter öldüğünde cheer animasyonunu süresiz olarak tetikle
        ResetAttackAnimations();
        mutantAnimator.SetBool("isCheering", true);
    }

    /// <summary>
    /// Distance bands with the default values: over 11 idle, 10 to 11 sprint, 3 to 10 walk, 3 or
    /// less stand and attack; the bands assume detectionRadius &gt; followRange &gt;
    /// hookPunchRange.
    /// </summary>
    void CheckPlayerDistance()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, playerTransform.position);

        if (distanceToPlayer > detectionRadius)
        {
            // Mutantın oyuncuyu görebilmesi için belli bir menzilde olması gerekiyor!
            SetAnimationStates(false, false);
            return;
        }

        if (distanceToPlayer <= detectionRadius && distanceToPlayer > followRange)
        {
            // Mutant oyuncuyu görebilecek durumda ancak oyuncuya doğru ilerlemeli!
            SetAnimationStates(false, true);  // Mutant koşarak oyuncuyu arayacak durumda!
            MoveTowardsPlayer(sprintSpeed);  // Runner speed
        }
        else if (distanceToPlayer <= followRange && distanceToPlayer > hookPunchRange)
        {
            // Eğer oyuncu hookpunch mesafesinden daha ileridyse oyuncuya doğru yürüyerek gidecek yavaş bir şekilde
            SetAnimationStates(true, false);  // Oyuncuyu takip edecek biraz durarak gelecek
            MoveTowardsPlayer(walkSpeed);    // Walk speed
        }
        else if (distanceToPlayer <= hookPunchRange)
        {
            SetAnimationStates(false, false); // Varsayılan duruş
            StopMovement(); // Mutant durmalı ve oyuncu için saldırı pozisyonuna geçebilmelidir
        }

        // Düşmanın her zaman oyuncuya bakıyor olması için!
        RotateTowardsPlayer();
    }

    void StopMovement()
    {
        // Translating by zero leaves the position unchanged; the mutant stops only because no Move
        // call happens this frame.
        transform.Translate(Vector3.zero);
    }

    void MoveTowardsPlayer(float speed)
    {
        Vector3 direction = (playerTransform.position - transform.position).normalized;
        // MoveTowards moves at most speed × deltaTime per frame and never past the player's
        // position, e.g. 6 × 0.02 = 0.12 units at sprint.
        transform.position = Vector3.MoveTowards(transform.position, playerTransform.position, speed * Time.deltaTime);
    }

    void RotateTowardsPlayer()
    {
        Vector3 direction = (playerTransform.position - transform.position).normalized;
        // The y component is zeroed so the mutant turns only around the vertical axis and does not
        // tilt toward a higher or lower player.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        // A Slerp factor of deltaTime × 5 turns about 10% of the remaining angle per frame at 50
        // fps.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5);
    }

    void SetAnimationStates(bool isWalking, bool isSprintRun)
    {
        mutantAnimator.SetBool("isWalking", isWalking);       // Yürüme
        mutantAnimator.SetBool("isSprintRun", isSprintRun);   // Koşma
    }

    void HandleAttackAnimations()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, playerTransform.position);

        // Düşman canlı olduğu sürece saldırıyor olacak.
        if (currentHealthMutant > 0)
        {
            // Hook Punch
            if (distanceToPlayer <= hookPunchRange && distanceToPlayer > attackRange)

            {
                StopMovement();
                mutantAnimator.SetBool("isAttack", true);            // HookPunch aktif
                mutantAnimator.SetBool("isAttackCombo", true);

                mutantAnimator.SetBool("isAttack1", false);            // Normal saldırı kontrolleri kapatılıyor!
                mutantAnimator.SetBool("isAttackCombo1", false);
            }

            // Şinig şinig slash
            else if (distanceToPlayer <= attackRange)
            {
                StopMovement();
                mutantAnimator.SetBool("isAttack1", true);

                mutantAnimator.SetBool("isAttackCombo1", true);
                mutantAnimator.SetBool("isAttack", false);
                mutantAnimator.SetBool("isAttackCombo", false);


            }

            else
            {
                // Saldırı menzili dışındaysa saldırı animasyonlarını kapat
                ResetAttackAnimations();
            }
        }
    }

    private void ResetAttackAnimations()
    {
        mutantAnimator.SetBool("isAttack", false);
        mutantAnimator.SetBool("isAttack1", false);
        mutantAnimator.SetBool("isAttackCombo", false);
        mutantAnimator.SetBool("isAttackCombo1", false);
    }

    /// <summary>
    /// A threshold of zero or less falls back to attackRange; the range is checked again when the
    /// animation event fires, so a player who stepped out is not hit.
    /// </summary>
    bool ShouldAttackPlayer(float distanceThreshold = -1f)
    {
        float distanceToPlayer = Vector3.Distance(transform.position, playerTransform.position);
        float effectiveRange = distanceThreshold > 0 ? distanceThreshold : attackRange; // Kullanıcının belirlediği menzile bakalım bire bir mi eşit mi kontrol etmek için
        return distanceToPlayer <= effectiveRange;

    }


    // Saldırı animasyonu events
    public void MutantAttackHookPunchEvent()
    {
        // This and MutantAttackEvent are animation events, so damage lands on the frame marked in
        // the clip, not when the attack starts.
        if (ShouldAttackPlayer(hookPunchRange))
        {
            // Needs a Ch40Controller on the same object as playerTransform; GetComponent returns
            // null otherwise.
            playerTransform.GetComponent<Ch40Controller>().TakeDamageCharacter(hookPunchDamage);
        }
    }

    public void MutantAttackEvent()
    {
        if (ShouldAttackPlayer())
        {
            playerTransform.GetComponent<Ch40Controller>().TakeDamageCharacter(damageAmount);
        }
    }

    // Oyuncu hasar verdiğinde çağrılacak fonksiyon
    public void TakeSwordDamage(int swordDamage)
    {
        if (hasDied) return;

        // There is no lower bound on health; it can go below zero, and 0 or less counts as dead.
        currentHealthMutant -= swordDamage;
        CreateDamageIndicator(transform.position, swordDamage);

        // Hasar alım animasyonu
        int takeDamageLayerIndex = mutantAnimator.GetLayerIndex("MutantTakeDamageLayer");

        Debug.Log("Mutant Sword Damage Taken: " + swordDamage);
        Debug.Log("Layer Index: " + takeDamageLayerIndex);

        if (takeDamageLayerIndex >= 0)
        {
            // The damage layer is given full weight here and set back to zero by the coroutine one
            // second later.
            mutantAnimator.SetLayerWeight(takeDamageLayerIndex, 1);
            mutantAnimator.SetTrigger("TakeDamage");
            Debug.Log("TakeDamage Trigger Tetiklendi");

            StartCoroutine(ResetTakingDamage());
        }
        else
        {
            Debug.LogError("MutantTakeDamageLayer bulunamadı.");
        }

        if (currentHealthMutant <= 0)
        {
            Die();
        }
        else
        {
            mutantAnimator.SetBool("isTakingDamage", true);
            // A second reset coroutine starts alongside the one above; both reset the same state
            // after one second.
            StartCoroutine(ResetTakingDamage());
        }
    }
    private void CreateDamageIndicator(Vector3 position, float damage)
    {
        // Hasar göstergesini instantiate et
        GameObject damageIndicator = Instantiate(damageIndicatorPrefab, position, Quaternion.identity);

        // Hasarı göster
        DamageIndicator indicatorScript = damageIndicator.GetComponent<DamageIndicator>();
        if (indicatorScript != null)
        {
            indicatorScript.SetDamageText(damage);
        }

        // Göstergenin belirli bir süre sonra yok olmasını sağla
        Destroy(damageIndicator, indicatorScript != null ? indicatorScript.lifetime : 0f);
    }
    IEnumerator ResetTakingDamage()
    {
        yield return new WaitForSeconds(1f);

        int takeDamageLayerIndex = mutantAnimator.GetLayerIndex("MutantTakeDamageLayer");
        mutantAnimator.SetLayerWeight(takeDamageLayerIndex, 0);
        mutantAnimator.SetBool("isTakingDamage", false);
    }

    void Die()
    {
        // Guarded so the die trigger, physics shutdown and the timed destroy happen only once.
        if (!hasDied)
        {
            mutantAnimator.SetTrigger("die");
            hasDied = true;
            StopMovement();

            ResetAttackAnimations();    // Diğer tüm saldırı animasyonlarını iptal edip düşman ölüyor
            DisablePhysics();           // Düşman ölünce fizik kapanıyor


            // 8 saniye sonra objeyi yok et
            Destroy(gameObject, 8f);
        }
        Debug.Log("Helal olsun Mutant Laygo'yu Geberttin");
    }

    void DisablePhysics()
    {
        // Eğer Ch40 yoksa bile düşmanın collider'ını devre dışı bırakıyruz!
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Kinematic with collisions off, so the body no longer reacts to forces or blocks
            // anything during the death animation.
            rb.isKinematic = true;
            rb.detectCollisions = false;
        }


        Collider[] colliders = GetComponents<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }
    }
}
