/*
 * Casts five timed skills while the asaHolder object is active. A key press starts a skill only if
 * the character is grounded, currentLevel is at least 1, no skill is mid-cast and that skill is
 * off cooldown; starting it sets an animator bool, stops movement and starts a countdown.
 * Animation events then call the On...AnimationEvent methods to spawn the effect and sound, and
 * the ...AnimationFinished methods to clear the bool and the in-cast flag and resume movement.
 * Each frame, UpdateCooldowns counts down every running cooldown and shows the remaining fraction
 * as a UI image fill. The five hasPerformed flags form one shared lock through IsAnyMagicActive,
 * so only one skill plays at a time.
 */
using System.Collections;
using StarterAssets;
using UnityEngine;
using UnityEngine.UI;

public class Ch40SkillScript : MonoBehaviour
{
    /// <summary>
    /// Level gate: every skill key is ignored while this is below 1.
    /// </summary>
    public int currentLevel;

    /// <summary>
    /// Its activeSelf is read every frame: it decides whether the magic panel shows and whether any
    /// skill key is read at all.
    /// </summary>
    public GameObject asaHolder;

    private Animator _animator;

    public Transform pointRockTransform;
    public GameObject rockPrefab;
    /// <summary>
    /// Holds only the most recently spawned rock; earlier rocks are still removed by their own
    /// DestroyRockAfterDelay coroutines.
    /// </summary>
    private GameObject newRock;
    public Image rockcooldownImage; // Rock skill cooldown image
    public float rockSkillCooldown = 10f;
    /// <summary>
    /// Set on cast and cleared only by RockAnimationFinished; while true, IsAnyMagicActive blocks
    /// every skill, not just the rock.
    /// </summary>
    private bool hasPerformedRockMagic;
    /// <summary>
    /// Counts down from rockSkillCooldown and usually ends a little below zero, because it drops by
    /// whole frame steps.
    /// </summary>
    private float rockMagicCooldownTimer;
    private bool isRockCooldownActive;

    public GameObject fireEffectPrefab;
    public float durationOfFireEffect;
    public Transform pointFireTransform;
    private bool hasPerformedFireMagic;
    public Image firecooldownImage;
    public float fireSkillCooldown = 20f;
    private float fireMagicCooldownTimer;
    private bool isFireCooldownActive;

    public GameObject rainEffectPrefab;
    public float durationOfRainEffect;
    private bool hasPerformedRainMagic;
    public float rainSkillCooldown = 25f;
    private float rainMagicCooldownTimer;
    private bool isRainCooldownActive;
    public Image raincooldownImage;
    public Transform pointRainTransform;

    public GameObject electricEffectPrefab;
    public float durationOfElectricEffect;
    private bool hasPerformedElectricMagic;
    public float electricSkillCooldown = 15f;
    private float electricMagicCooldownTimer;
    private bool isElectricCooldownActive;
    public Image electriccooldownImage;
    public Transform pointElectricTransform;

    public GameObject firingEffectPrefab;
    public float durationOfFiringEffect;
    private bool hasPerformedFiringMagic;
    public float firingSkillCooldown = 3f;
    private float firingMagicCooldownTimer;
    private bool isFiringCooldownActive;
    public Image firingcooldownImage;
    public Transform pointFiringTransform;

    public GameObject magicPanel;

    public AudioClip rockSoundClip;
    public AudioClip fireSoundClip;
    public AudioClip rainSoundClip;
    /// <summary>
    /// Played by the rain animation event, while rainSoundClip plays when the cast starts.
    /// </summary>
    public AudioClip rainSoundClip1;
    public AudioClip electricSoundClip;
    public AudioClip firingSoundClip;

    private AudioSource audioSource;
    private ThirdPersonController thirdPersonController;

    public GameObject workerPanel;

    private void Start()
    {
        // All three components are read from this same GameObject, so it needs a
        // ThirdPersonController, an Animator and an AudioSource.
        thirdPersonController = GetComponent<ThirdPersonController>();
        _animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        // Empty bars mean every skill shows as ready.
        firecooldownImage.fillAmount = 0f;
        rockcooldownImage.fillAmount = 0f;
        raincooldownImage.fillAmount = 0f;
        electriccooldownImage.fillAmount = 0f;
        firingcooldownImage.fillAmount = 0f;
    }

    /// <summary>
    /// Advances each running cooldown by one frame: the timer drops by Time.deltaTime and the fill
    /// becomes remaining over total; once the timer reaches zero or below, the flag clears and the
    /// fill is forced to 0.
    /// </summary>
    private void UpdateCooldowns()
    {
        if (isRockCooldownActive)
        {
            rockMagicCooldownTimer -= Time.deltaTime;

            // Example: with rockSkillCooldown 10 and 4 seconds gone, the timer is 6 and the fill
            // 0.6. A length of 0 gives a non-finite ratio, but the timer is then already at or
            // below zero, so the check below overwrites the fill with 0 in the same pass.
            float rockCooldownRatio = rockMagicCooldownTimer / rockSkillCooldown;
            rockcooldownImage.fillAmount = rockCooldownRatio;

            // Clearing the flag here is what lets the next press of this skill's key through.
            if (rockMagicCooldownTimer <= 0)
            {
                isRockCooldownActive = false;
                rockcooldownImage.fillAmount = 0f;
            }
        }

        if (isFireCooldownActive)
        {
            fireMagicCooldownTimer -= Time.deltaTime;

            float fireCooldownRatio = fireMagicCooldownTimer / fireSkillCooldown;
            firecooldownImage.fillAmount = fireCooldownRatio;

            if (fireMagicCooldownTimer <= 0)
            {
                isFireCooldownActive = false;
                firecooldownImage.fillAmount = 0f; // Ensure it resets fully once cooldown is complete
            }
        }

        if (isRainCooldownActive)
        {
            rainMagicCooldownTimer -= Time.deltaTime;

            float rainCooldownRatio = rainMagicCooldownTimer / rainSkillCooldown;
            raincooldownImage.fillAmount = rainCooldownRatio;

            if (rainMagicCooldownTimer <= 0)
            {
                isRainCooldownActive = false;
                raincooldownImage.fillAmount = 0f;
            }
        }

        if (isElectricCooldownActive)
        {
            electricMagicCooldownTimer -= Time.deltaTime;

            float electricCooldownRatio = electricMagicCooldownTimer / electricSkillCooldown;
            electriccooldownImage.fillAmount = electricCooldownRatio;

            if (electricMagicCooldownTimer <= 0)
            {
                isElectricCooldownActive = false;
                electriccooldownImage.fillAmount = 0f;
            }
        }

        if (isFiringCooldownActive)
        {
            firingMagicCooldownTimer -= Time.deltaTime;

            float firingCooldownRatio = firingMagicCooldownTimer / firingSkillCooldown;
            firingcooldownImage.fillAmount = firingCooldownRatio;

            if (firingMagicCooldownTimer <= 0)
            {
                isFiringCooldownActive = false;
                firingcooldownImage.fillAmount = 0f;
            }
        }
    }



    private void Update()
    {

        // The worker panel is hidden whenever the magic panel shows; nothing here shows it again
        // when asaHolder turns inactive.
        if (asaHolder.activeSelf)
        {
            magicPanel.SetActive(true);
            workerPanel.SetActive(false);
        }
        else
        {
            magicPanel.SetActive(false);
        }

        // Cooldowns advance before input is read, so a cooldown that reaches zero this frame
        // already allows a new cast in the same frame.
        UpdateCooldowns();

        bool isGrounded = thirdPersonController.IsGrounded();

        if (asaHolder.activeSelf && isGrounded)
        {
            // The rock key check has no cooldown test here; ActivateRockMagic makes it instead.
            if (Input.GetKeyDown(KeyCode.G) && !hasPerformedRockMagic && currentLevel >= 1)
            {
                ActivateRockMagic();
            }

            // If several keys are pressed in one frame, the first call that passes sets its flag,
            // and the later Activate calls then fail IsAnyMagicActive.
            if (Input.GetKeyDown(KeyCode.E) && !hasPerformedFireMagic && !isFireCooldownActive && currentLevel >= 1)
            {
                ActivateFireMagic();
            }

            if (Input.GetKeyDown(KeyCode.R) && !hasPerformedRainMagic && !isRainCooldownActive && currentLevel >= 1)
            {
                ActivateRainMagic();
            }

            if (Input.GetKeyDown(KeyCode.T) && !hasPerformedElectricMagic && !isElectricCooldownActive && currentLevel >= 1)
            {
                ActivateElectricMagic();
            }

            if (Input.GetKeyDown(KeyCode.Q) && !hasPerformedFiringMagic && !isFiringCooldownActive && currentLevel >= 1)
            {
                ActivateFiringMagic();
            }
        }
    }

    /// <summary>
    /// Animation event for the rock: spawns a rock at pointRockTransform with no rotation, adds a
    /// Rigidbody if the prefab has none, throws it straight up with an impulse of 10 and schedules
    /// its removal after 25 seconds.
    /// </summary>
    private void OnRockAnimationEvent()
    {
        newRock = Instantiate(rockPrefab, pointRockTransform.position, Quaternion.identity);

        Rigidbody rockRigidbody = newRock.GetComponent<Rigidbody>();
        if (rockRigidbody == null)
        {
            rockRigidbody = newRock.AddComponent<Rigidbody>();
        }

        float projectileForce = 10f;
        rockRigidbody.AddForce(Vector3.up * projectileForce, ForceMode.Impulse);
        // The coroutine runs on this component, so if this GameObject is deactivated or this
        // component destroyed first, the rock is not removed by it.
        StartCoroutine(DestroyRockAfterDelay(newRock, 25f));
    }

    /// <summary>
    /// Animation event for fire: the effect is parented to pointFireTransform so it follows that
    /// point, and Destroy removes it after durationOfFireEffect seconds; the fire sound plays here,
    /// not at cast time.
    /// </summary>
    public void OnFireAnimationEvent()
    {
        GameObject fireEffectObject = Instantiate(fireEffectPrefab, pointFireTransform.position, pointFireTransform.rotation);
        fireEffectObject.transform.parent = pointFireTransform;
        Destroy(fireEffectObject, durationOfFireEffect);

        audioSource.PlayOneShot(fireSoundClip);
    }

    /// <summary>
    /// Plays the second rain clip; the first one already played when the cast started.
    /// </summary>
    public void OnRainAnimationEvent()
    {
        GameObject rainEffectObject = Instantiate(rainEffectPrefab, pointRainTransform.position, pointRainTransform.rotation);
        rainEffectObject.transform.parent = pointRainTransform;
        Destroy(rainEffectObject, durationOfRainEffect);

        audioSource.PlayOneShot(rainSoundClip1);
    }

    /// <summary>
    /// Same pattern as fire: spawn at the point, parent to it, timed Destroy, sound at event time.
    /// </summary>
    public void OnElectricAnimationEvent()
    {
        GameObject electricEffectObject = Instantiate(electricEffectPrefab, pointElectricTransform.position, pointElectricTransform.rotation);
        electricEffectObject.transform.parent = pointElectricTransform;
        Destroy(electricEffectObject, durationOfElectricEffect);

        audioSource.PlayOneShot(electricSoundClip);
    }

    /// <summary>
    /// The firing skill's only sound plays here.
    /// </summary>
    public void OnFiringAnimationEvent()
    {
        GameObject firingEffectObject = Instantiate(firingEffectPrefab, pointFiringTransform.position, pointFiringTransform.rotation);
        firingEffectObject.transform.parent = pointFiringTransform;
        Destroy(firingEffectObject, durationOfFiringEffect);

        audioSource.PlayOneShot(firingSoundClip);
    }

    /// <summary>
    /// The cooldown test is repeated here because Update lets rock presses through without one. On
    /// success the fill is left for the next UpdateCooldowns to set, while the other skills set it
    /// to 1 right away.
    /// </summary>
    private void ActivateRockMagic()
    {
        if (!IsAnyMagicActive() && !isRockCooldownActive)
        {
            hasPerformedRockMagic = true;
            isRockCooldownActive = true;
            rockMagicCooldownTimer = rockSkillCooldown;

            _animator.SetBool("isRockMagic", true);
            audioSource.PlayOneShot(rockSoundClip);
            // Only RockAnimationFinished gives movement back, so the rock animation must raise
            // that event.
            thirdPersonController.StopMovement();
        }
    }

    /// <summary>
    /// The cooldown starts at cast, not when the animation ends, so the countdown overlaps the
    /// animation.
    /// </summary>
    private void ActivateFireMagic()
    {
        if (!IsAnyMagicActive() && !isFireCooldownActive)
        {
            hasPerformedFireMagic = true;
            isFireCooldownActive = true;
            fireMagicCooldownTimer = fireSkillCooldown;

            _animator.SetBool("isFireMagic", true);
            // The bar shows full at once, and UpdateCooldowns lowers it from the next frame on.
            firecooldownImage.fillAmount = 1f;
            thirdPersonController.StopMovement();
        }
    }

    private void ActivateElectricMagic()
    {
        if (!IsAnyMagicActive() && !isElectricCooldownActive)
        {
            hasPerformedElectricMagic = true;
            isElectricCooldownActive = true;
            electricMagicCooldownTimer = electricSkillCooldown;

            _animator.SetBool("isElectricMagic", true);
            electriccooldownImage.fillAmount = 1f;
            thirdPersonController.StopMovement();
        }
    }

    private void ActivateRainMagic()
    {
        if (!IsAnyMagicActive() && !isRainCooldownActive)
        {
            hasPerformedRainMagic = true;
            isRainCooldownActive = true;
            rainMagicCooldownTimer = rainSkillCooldown;

            raincooldownImage.fillAmount = 1f;
            _animator.SetBool("isRainMagic", true);
            audioSource.PlayOneShot(rainSoundClip);
            thirdPersonController.StopMovement();
        }
    }
    /// <summary>
    /// The animator bool here is "isFiring", and FiringAnimationFinished clears the same name.
    /// </summary>
    private void ActivateFiringMagic()
    {
        if (!IsAnyMagicActive() && !isFiringCooldownActive)
        {
            hasPerformedFiringMagic = true;
            isFiringCooldownActive = true;
            firingMagicCooldownTimer = firingSkillCooldown;

            firingcooldownImage.fillAmount = 1f;
            _animator.SetBool("isFiring", true);
            thirdPersonController.StopMovement();
        }
    }
    /// <summary>
    /// Animation event at the end of the rock animation: clears the bool, releases the shared cast
    /// lock and resumes movement; the cooldown keeps running on its own.
    /// </summary>
    public void RockAnimationFinished()
    {
        _animator.SetBool("isRockMagic", false);
        hasPerformedRockMagic = false;
        thirdPersonController.ResumeMovement();
    }

    public void FireAnimationFinished()
    {
        _animator.SetBool("isFireMagic", false);
        hasPerformedFireMagic = false;
        thirdPersonController.ResumeMovement();
    }

    public void RainAnimationFinished()
    {
        _animator.SetBool("isRainMagic", false);
        hasPerformedRainMagic = false;
        thirdPersonController.ResumeMovement();

    }
    public void ElectricAnimationFinished()
    {
        _animator.SetBool("isElectricMagic", false);
        hasPerformedElectricMagic = false;
        thirdPersonController.ResumeMovement();
    }
    public void FiringAnimationFinished()
    {
        _animator.SetBool("isFiring", false);
        hasPerformedFiringMagic = false;
        thirdPersonController.ResumeMovement();
    }

    /// <summary>
    /// True from any Activate call until that skill's AnimationFinished event, so at most one skill
    /// plays at once.
    /// </summary>
    private bool IsAnyMagicActive()
    {
        return hasPerformedFireMagic || hasPerformedRockMagic || hasPerformedRainMagic || hasPerformedElectricMagic || hasPerformedFiringMagic;
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a timeScale of 0 also pauses this countdown.
    /// </summary>
    private IEnumerator DestroyRockAfterDelay(GameObject rockObject, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(rockObject);
    }
}
