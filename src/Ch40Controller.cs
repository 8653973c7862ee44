/*
 * Drives the player character as a scene-wide singleton: each frame while alive it reads keys 1 to
 * 3 to swap hand states and animator layers, runs the held-mouse sword attack, refreshes the stats
 * panel and handles the F-key worker teleport. Health changes from TakeDamageCharacter, potions
 * and level-ups end in UpdateHealthUI, and reaching zero calls DieChar, whose restart button runs
 * RespawnCharacter. Experience comes from the static spider-death event, missions and mushrooms
 * through GainExperience, which then calls LevelUp. Inventory items are dispatched by type in
 * ApplyItemEffects, and trigger contacts complete Find missions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class Ch40Controller : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake to the first instance, and later copies destroy their GameObject.
        /// Start and LevelUp read health values through it to fill the health slider.
        /// </summary>
        public static Ch40Controller Instance { get; internal set; }

        public bool IsCharacterDead
        {
            get { return playerDead; }
        }

        Animator animator;
        public Transform playerGoat;
        private LevelUpScript levelUpScript;
        public UnityEngine.UI.Slider healthSlider;
        public TMPro.TextMeshProUGUI healthText;

        [UnityEngine.SerializeField] private TMPro.TextMeshProUGUI healthTextPanel;
        [UnityEngine.SerializeField] private TMPro.TextMeshProUGUI swordAttackSpeedText;
        [UnityEngine.SerializeField] private TMPro.TextMeshProUGUI intelligenceText;
        [UnityEngine.SerializeField] private TMPro.TextMeshProUGUI defansText;
        [UnityEngine.SerializeField] private TMPro.TextMeshProUGUI rockAbilityText;
    
        public float maxHealth = 1000f;
        /// <summary>
        /// Current health is clamped to 0..maxHealth by damage, healing and UpdateHealthUI, and
        /// maxHealth grows by 500 on every level-up.
        /// </summary>
        public float currentHealth = 1000f;
        public bool playerDead;

        public MissionManager missionManager; // MissionManager referans�
        public int maxLevel = 10;
        /// <summary>
        /// The threshold starts at 100 and rises by expIncreasePerLevel after each level, so the
        /// first levels cost 100, 150 and 200 experience.
        /// </summary>
        public int expToNextLevel = 100; // �lk seviye i�in gerekli EXP
        public int expIncreasePerLevel = 50;

        WorkerController workerController;
        
        [UnityEngine.SerializeField]
        private GameObject levelUpEffectPrefab; 

        /// <summary>
        /// Starts at 0, and LevelUp raises it by one per call up to maxLevel. It also sets sword
        /// attack speed at half a point per level and is shown as IQ on the stats panel.
        /// </summary>
        public int currentLevel = 0;
        public int currentExp = 0; // Chracter current experience

        public UnityEngine.UI.Slider expSlider; // E�itlenme level slider i�in
        public TMPro.TextMeshProUGUI levelText;// E�itlenme level text G�z�ks�n diye TMP
        
        public GameObject greenPotUseEffect;
        
        [UnityEngine.SerializeField]
        public GameObject swordHolder;    // Karakterin elindeki k�l�c� tutacak obje
        [UnityEngine.SerializeField]
        public GameObject asaHolder;      // Karakterin elindeki asay� tutacak obje

        /// <summary>
        /// True while the left mouse button drives a sword swing. HandleSwordAttack clears it when
        /// the button is released or the pointer is over UI, and DieChar clears it on death.
        /// </summary>
        public bool isPerformingSwordAttack = false;   // K�l�� sald�r�s� yap�l�yor mu?
        public Sword sword;
        
        //Crouch effect
        public GameObject crouchEffectPrefab; 
        
        [SerializeField]
        private TMPro.TextMeshProUGUI speedText; 
        
        // Envanter y�netimi
        public InventoryManager inventoryManager;

        #region Defens

        /// <summary>
        /// Subtracted as a flat amount from each incoming hit in TakeDamageCharacter; UpdateDefense
        /// keeps it at zero or above.
        /// </summary>
        [SerializeField] public float defense = 7f; // Initial defense value
        
        #endregion defens
        
        #region Sword

        public float isSwordAttackSpeed = 1f;

        #endregion sword
        
        #region FallingState
        
        public float fallingThreshold = 15f; // Do�rudan d��me yask�s�
        #endregion fallingState
        
        #region Ep's 
        // Karakterin sahip olabilece�i e�ya sa�lamak i�in
           public bool holdingSword1 = false;  // K�l��l haline et al
           /// <summary>
           /// Exactly one of the three hand flags is true: Awake starts with an empty hand, and
           /// each key branch in HandleWeaponSwitching sets one flag and clears the other two.
           /// </summary>
           bool holdingAsa1 = false;  // Asa tutuldu�unda true
           private bool handEmpty1 = false;   // El Bo� durumu et al
        
           public GameObject darknessEffectPrefab;
        /// <summary>
        /// For the Davut ring, spiders within pushRadius are pushed outward every half second for
        /// darknessEffectDuration seconds.
        /// </summary>
        public float pushRadius = 5f;  // Natural Eformuna �itme yar��ap�
        public float pushForce = 10f;  // Spider'lara uygulanacak kuvvet
        public float darknessEffectDuration = 30f;  
        public bool usedDavutRing = false;  // Spider'r itildi mi fala yani

        #endregion Ep's

        #region EpsBooleans

            /// <summary>
            /// Only EnableKickAbility and SetPlayerAbility change it, because the setter is
            /// private.
            /// </summary>
            public bool CanKick { get; private set; }
            
            public void EnableKickAbility()
            {
                CanKick = true;
                Debug.Log($"Crouch yeteneği etkinleştirildi! canCrouch = {CanKick}");
            }

            /// <summary>
            /// Matches the name exactly and case-sensitively. Only "Kick" changes state; the other
            /// listed names and any unknown name are only logged.
            /// </summary>
            public void SetPlayerAbility(string ability, bool state)
            {
                Debug.Log($"{ability} ability set to: {state}");

                switch (ability)
                {
                    case "Sword":
                        break;
                    case "Staff":
                        break;
                    case "Chest":
                        break;
                    case "Olric":
                        break;
                    case "Kick":
                        CanKick = state;
                        Debug.Log($"Kick yeteneği güncellendi: {CanKick}");
                        break;
                }
            }
            #endregion EpsBooleans
        

        #region Initialze

           /// <summary>
           /// By this point Awake has set the singleton, so the health slider can be filled from
           /// it. The worker teleport system is initialized only when a worker prefab is assigned,
           /// and the map button and hat are synced to their current flags.
           /// </summary>
           private void Start()
        {
            levelUpScript = GetComponent<LevelUpScript>();
            thirdPersonController = GetComponent<ThirdPersonController>();
            
            inventoryManager = FindObjectOfType<InventoryManager>();
            
            if ( workerPrefab != null)
            {
                teleportSystem.Initialize(workerPrefab);
            }
            
            if (Instance != null && healthSlider != null)
            {
                healthSlider.maxValue = Instance.maxHealth;
                healthSlider.value = Instance.currentHealth;
            }
            InitializeHatAndMapStates();
        }

           /// <summary>
           /// Claims the singleton, caches components and the sword, and forces the empty-hand
           /// state: both holders are hidden, the HandEmpty layer is at full weight, and the sword
           /// and wizard layers are off.
           /// </summary>
           private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            animator = GetComponent<Animator>();
            workerController = FindObjectOfType<WorkerController>();
            // Looked up without including inactive children; LevelUp searches again and includes
            // inactive ones.
            sword = swordHolder.GetComponentInChildren<Sword>();

            handEmpty1 = true;  //Sakl� Modu
            holdingSword1 = false;
            holdingAsa1 = false;
            
            // Animator parametrelerini ba�lat
            animator.SetBool("HandEmpty", true);
            
            animator.SetLayerWeight(animator.GetLayerIndex("HandEmpty Layer"), 1.0f);  // HandEmpty layer tamamen a��k
            animator.SetLayerWeight(animator.GetLayerIndex("Sword Layer"), 0f);      // Sword layer tamamen kapal�
            animator.SetLayerWeight(animator.GetLayerIndex("Wizard Layer"), 0f); 
            
            // Objelerin ba�lang�� durumunu ayarla
            asaHolder.SetActive(false);  // %100 emin olmak i�in ba�lang��ta asa.
            swordHolder.SetActive(false);

            UpdateHealthUI();
            
            //Crouch effect codes
            if (crouchEffectPrefab != null)
            {
                // Created once, parented to the character and hidden. OnCrouchAnimationEvent shows
                // it and ResetCrouchEffect hides it again, so no new effect is instantiated per
                // crouch.
                crouchEffectInstance = Instantiate(crouchEffectPrefab, transform.position, Quaternion.identity);
                crouchEffectInstance.transform.parent = transform;
                crouchEffectInstance.SetActive(false); // Ba�lang��ta kapl�
            }
        }

        #endregion Initialze 

        #region GamePlay

        /// <summary>
        /// All per-frame input stops while dead, so weapon keys, attacks, the stats panel and
        /// teleport stay frozen until RespawnCharacter clears playerDead.
        /// </summary>
        void Update()
        {
            if (!playerDead)
            {
                HandleWeaponSwitching();
                UpdateTapUI();
                HandleSwordAttack();
                HandleWorkerTeleport();
                
            }
        }
        #endregion GamePlay
        #region Hand
            /// <summary>
            /// Clicks over UI never start a swing and also cancel a running one. A swing needs the
            /// sword in hand, the left button held and no worker selected, and the running bools
            /// are cleared while it lasts.
            /// </summary>
            void HandleSwordAttack()
        {
           
            if (EventSystem.current.IsPointerOverGameObject())
            {
                if (isPerformingSwordAttack)
                {
                    isPerformingSwordAttack = false;
                    if (sword != null)
                    {
                        sword.SetAttacking(false); // Sald�r� �ptali kapat
                    }
                    animator.SetBool("isSwordAttack", false); // Sald�r� animasyonunu durdur
                }
                return;
            }

           
            if (holdingSword1 && Input.GetMouseButton(0) && !workerController.IsSelected)
            {
                isPerformingSwordAttack = true;
                if (sword != null)
                {
                    sword.SetAttacking(true); // Sald�r� �ptali kapat
                }

                animator.SetBool("isRun", false);
                animator.SetBool("isSwordRun", false);
                float swordAttackSpeed = CalculateSwordAttackSpeed();
                // Clamped to at least 1: at level 0 the computed speed is 0 and becomes 1, while
                // at level 4 it is 2.
                animator.SetFloat("isSwordAttackSpeed", Mathf.Clamp(swordAttackSpeed, 1.0f, float.MaxValue));
                animator.SetBool("isSwordAttack", true);
            }
            else if (isPerformingSwordAttack)
            {
                isPerformingSwordAttack = false;
                if (sword != null)
                {
                    sword.SetAttacking(false); // Sald�r� aktifli�ini kapat
                }
                animator.SetBool("isSwordAttack", false);
            }
        }
        /// <summary>
        /// Called from the swing animation, so each animation event applies one hit and plays the
        /// swing sound on that frame rather than on mouse input.
        /// </summary>
        public void OnSwordAttackAnimationEvent()
        {
            if (sword != null)
            {
                sword.ApplyDamage();
            }

            PlaySwordAttackSound();
        }

        private void PlaySwordAttackSound()
        {
            AudioManager audioManager = AudioManager.Instance;

            if (audioManager != null && audioManager.swordSwingSound != null)
            {
                audioManager.PlayUISound(audioManager.swordSwingSound);
            }
        }
        #endregion Hand
        #region Sword Attack Speed
        /// <summary>
        /// Gives half a point per level: level 3 gives 1.5 and level 10 gives 5. The result is not
        /// clamped here.
        /// </summary>
        float CalculateSwordAttackSpeed()
        {
            float attackSpeed = 0.5f;
            return currentLevel * attackSpeed;
        }

        #endregion Sword

        #region Health System
        
            //Char�ter Health Management
            [SerializeField]
            public GameObject workerPrefab;

            [SerializeField] private WorkerTeleportSystem teleportSystem;
            
            [SerializeField]
            private AudioClip deathSound;

            public Transform respawnPoint;
            public GameObject respawnCanvas;
            public UnityEngine.UI.Button restartButton;
            public bool isRespawning = false;
            public MissionUICreator missionUICreator;
            
            StarterAssets.ThirdPersonController thirdPersonController;
            
            #region Die
            //Ch40ControllerDeath
            public void DieChar()
            {
                // Ignores repeat deaths and calls made during a respawn.
                if (playerDead || isRespawning)
                    return;

                // A lethal hit while airborne is ignored. Health stays at 0, and the next grounded
                // call, such as from another hit, triggers the death.
                if (!thirdPersonController.IsGrounded())
                {
                    return;
                }
                
                playerDead = true;

                // The weapon layers are zeroed before the death animation starts. Update is halted
                // while dead, so UpdateLayerWeights restores them only after the respawn.
                animator.SetLayerWeight(animator.GetLayerIndex("Sword Layer"), 0f);
                animator.SetLayerWeight(animator.GetLayerIndex("Wizard Layer"), 0f);

                // While dead, physics stops moving the body and its collider stops registering
                // hits and triggers.
                Rigidbody rb = GetComponent<Rigidbody>();
                if (rb != null)
                {
                    rb.isKinematic = true;
                }

                Collider charCollider = GetComponent<Collider>();
                if (charCollider != null)
                {
                    charCollider.enabled = false;
                }

                animator.ResetTrigger("isWalk");
                animator.ResetTrigger("isSwordAttack");
                animator.ResetTrigger("isRun");
                animator.ResetTrigger("FreeFall");
                animator.ResetTrigger("Jump");

                animator.SetBool("Die", true);
                animator.SetTrigger("Die 0");

                isPerformingSwordAttack = false;

                AudioSource audioSource = GetComponent<AudioSource>();
                if (audioSource != null && deathSound != null)
                {
                    audioSource.PlayOneShot(deathSound);
                }

                Debug.Log("Ch40 Died!");

                if (respawnCanvas != null)
                {
                    respawnCanvas.SetActive(true);
                    if (restartButton != null)
                    {
                        // Listeners are cleared first, so repeated deaths leave a single respawn
                        // call on the button instead of one per death.
                        restartButton.onClick.RemoveAllListeners();
                        restartButton.onClick.AddListener(() => StartCoroutine(RespawnCharacter()));
                    }
                }
            }
            
            /// <summary>
            /// Adds 333 health without clamping, so after a death at 0 the character returns with
            /// 333. isRespawning blocks DieChar until the body is restored, and the one-frame yield
            /// delays the rest of the restore to the next frame.
            /// </summary>
            public IEnumerator RespawnCharacter()
        {
            isRespawning = true;
            currentHealth += 333;
            
            yield return null;
            
            if (respawnCanvas != null)
            {
                respawnCanvas.SetActive(false);
            }
            
            // Without a respawn point, the character revives where it died.
            if (respawnPoint != null)
            {
                transform.position = respawnPoint.position;
                transform.rotation = respawnPoint.rotation;
            }
            
            // Update resumes on the next frame and reapplies the weapon layer weights from the
            // hand flags.
            playerDead = false;
            animator.SetBool("Die", false);
            
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false;
            }

            Collider charCollider = GetComponent<Collider>();
            if (charCollider != null)
            {
                charCollider.enabled = true;
            }
            
            Debug.Log("Ch40 Respawned!");
            
            isRespawning = false;
        }

            #endregion die

            #region AlgSys
                //Enimies attack & algilama sistemi
                public void SetPlayer(Transform playerTransform)
                {
                    // Stores the target and passes it on to a SpiderScript on this same
                    // GameObject, if one exists.
                    playerGoat = playerTransform;
                    SpiderScript spider = GetComponent<SpiderScript>();
                    if (spider != null)
                    {
                        spider.SetPlayer(playerTransform);
                    }
                }
            #endregion AlgSys
            //Tap Special effect Health
              public void IncreaseHealth(float Healthvalue)
            {
                // Negative values lower health but cannot drop it below 0, and this path never
                // calls DieChar.
                currentHealth += Healthvalue;
                currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
                
                UpdateHealthUI();
            }
            #endregion HealthSys
            #region Exp System

                //EXP Oyundan Kazan�lan Exp Eklenecek
            
                //Exp arttirma Spider enemyden kaynakl�
                public void GainExperience(int expAmount)
            {
                // Subscribed to the static spider-death event and also called by missions and
                // mushrooms. Each call adds the amount, refreshes the bar and attempts at most one
                // level-up.
                currentExp += expAmount;
                Debug.Log("Karakter " + expAmount + " deneyim puan� kazand�! Toplam deneyim puan�: " + currentExp);

                UpdateExpUI();
                LevelUp();
            }
                /// <summary>
                /// Subscribing on enable and unsubscribing in OnDisable keeps the static event from
                /// calling a disabled or destroyed controller.
                /// </summary>
                private void OnEnable()
            {
                SpiderScript.OnSpiderDied += GainExperience; // Env Spider'�n delegate, eventine ekleniyor.
            }

            private void OnDisable()
            {
                SpiderScript.OnSpiderDied -= GainExperience; // Olay kayd�n� kald�r
            }

                public void UpdateExpUI()
                {
                    // The bar spans 0 to the current threshold, so after a level-up its range
                    // grows along with expToNextLevel.
                    if (expSlider != null)
                    {
                        expSlider.minValue = 0;
                        expSlider.maxValue = expToNextLevel;
                        expSlider.value = currentExp;   
                    }

                    if (levelText != null)
                    {
                        levelText.text = "Level :" + currentLevel;
                    }
                }

                /// <summary>
                /// Raises at most one level per call, even when experience covers several. With
                /// threshold 100 and 300 experience, it goes to level 1 with 200 left and threshold
                /// 150, and the rest waits for the next GainExperience call. Health is raised by
                /// the old maxHealth before UpdatePlayerAttributes adds 500 and clamps, so 400/1000
                /// becomes 1400/1500. At maxLevel, experience keeps accumulating but nothing else
                /// happens.
                /// </summary>
                private void LevelUp() //E�itlenme sistemi
            {
                // console logs.
                if (currentLevel >= maxLevel)
                {
                    Debug.Log("Maksimum seviyeye ula��ld�!");
                    return;
                }

                if (currentExp < 0 || currentExp < expToNextLevel)
                {
                    Debug.Log("Yeterli deneyim puan� yok!");
                    return;
                }

                // Leveling Up
                currentLevel++;
                // Leftover experience carries over: 130 at threshold 100 leaves 30, which is then
                // measured against the raised threshold.
                currentExp -= expToNextLevel;

                expToNextLevel += expIncreasePerLevel;

                // Player Regeneration
                currentHealth += maxHealth;

                // E�ita e�itlenmeyi g�ncelle
                UpdatePlayerAttributes();
                Debug.Log("Seviye " + currentLevel + " oldu!"); // Console log
                
                // Kilic Hasari
                Sword sword = swordHolder.GetComponentInChildren<Sword>(true); 
                // Searched including inactive children, because the sword holder is hidden
                // whenever the sword is not in hand. Each level adds 5 base damage.
                if (sword != null)
                {
                    sword.IncreaseBaseDamage(5); // Her level atlandi�nda 5 point ekleniyor
                }
                
                AudioManager audioManager = AudioManager.Instance;
                if (audioManager != null && audioManager.levelUpSound != null)
                {
                    audioManager.PlayUISound(audioManager.levelUpSound); // Play level up sound
                }

                if (levelUpEffectPrefab != null)
                {
                    GameObject effectInstance = Instantiate(levelUpEffectPrefab, transform.position, Quaternion.identity);
                    // Parented after Destroy is scheduled, so the effect follows the character and
                    // is removed 4 seconds later.
                    Destroy(effectInstance, 4f); //4 saniye sonra destroyla
                    effectInstance.transform.parent = transform;
                }
                
                UpdateExpUI(); //Karakterin maks saha alan�n� g�ncelledi�imiz zaman exp slider otomatik olarak artacaka.

                // Runs on every successful level-up; levelUpScript is fetched in Start from this
                // same GameObject.
                levelUpScript.ShowLevelUpPanel();

                if (missionUICreator != null)
                {
                    missionUICreator.RefreshMissionUI();    
                }
                
                // The slider maximum is refreshed here because UpdateHealthUI sets only the value.
                if (Instance != null && healthSlider != null)
                {
                    healthSlider.maxValue = Instance.maxHealth;
                    healthSlider.value = Instance.currentHealth;
                }
            }

        #endregion Exp 
        
        #region Scritables
            /// <summary>
            /// Each call adds 500 to maxHealth, and the cast to int drops any fraction, so 1000.5
            /// becomes 1500. Current health is then clamped to the new maximum and the UI
            /// refreshed.
            /// </summary>
            public void UpdatePlayerAttributes()
            {
                // Max health takip alanim.
               int healthPoints = 500;
                int newHealth = (int)(maxHealth + healthPoints);
                Debug.Log("Yeni health puani: " + newHealth);
                maxHealth = newHealth;

                currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
                UpdateHealthUI();
            }

            public void UpdateDefense(float newDefense)
            {
                // Negative input becomes 0.
                defense = Mathf.Max(0, newDefense); // Ensure defense is nonnegative
                Debug.Log("Defense value updated to: " + defense);
                UpdateDefenseEffect();    
            }
            /// <summary>
            /// Defense above 50 gives green, above 20 up to 50 gives yellow, and 20 or less gives
            /// red, so the default 7 shows red. Needs a SpriteRenderer on this GameObject.
            /// </summary>
            private void UpdateDefenseEffect()
            {
                if (defense > 50f)
                {
                    GetComponent<SpriteRenderer>().color = Color.green; // Deep shield effect
                }
                else if (defense > 20f)
                {
                    GetComponent<SpriteRenderer>().color = Color.yellow; //Hard shield effect
                }
                else
                {
                    GetComponent<SpriteRenderer>().color = Color.red; // Normal shield effect
                }
            }
                #endregion Scriptables

        #region TryIt :-)
        
        /// <summary>
        /// Defense is subtracted as a flat amount: a 20 hit with defense 7 removes 13, and any hit
        /// of 7 or less removes nothing. Health is clamped to 0..maxHealth, the UI is updated, and
        /// DieChar is called at 0.
        /// </summary>
        internal void TakeDamageCharacter(float spiderDamage)
        {
            // Initial hasar hesaplamas�
            float damageToTake = Mathf.Max(0, spiderDamage - defense);

            // "Deep Shield" gibi d���k hasarlar� tamamen bloklama
            damageToTake = Mathf.Max(0, damageToTake);

            // Karakterin etkilenmemesini ve UI g�ncellenmemesini engelle
            currentHealth -= damageToTake;
            currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

            UpdateHealthUI();

            // E�er sa�l�k s�f�rlan�rsa, karakter yokedilir.
            if (currentHealth <= 0)
            {
                DieChar();
            }
        }


        
        /// <summary>
        /// Current health is shown rounded to a whole number and max with one decimal, as in
        /// "Health: 750 / 1000.0". The text is updated only when the slider is assigned, and the
        /// slider's maximum is set elsewhere.
        /// </summary>
        public void UpdateHealthUI()
        {
            if (healthSlider != null)
            {
                healthSlider.value = currentHealth;
                currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
                if (healthText != null)
                {
                    healthText.text = "Health: " + currentHealth.ToString("F0") + " / " + maxHealth.ToString("F1");

                }
            }
            else
            {
                Debug.LogWarning("healthSlider is not assigned in the inspector!");
            }
        }

        /// <summary>
        /// The effect follows the character and is removed after 2 seconds; the sound plays at the
        /// character's position.
        /// </summary>
        public void PlayPotUseEffect()
        {
            if (greenPotUseEffect != null)
            {
                GameObject effect = Instantiate(greenPotUseEffect, transform.position, Quaternion.identity);
                effect.transform.parent = transform;
                Destroy(effect, 2f);
            }

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.greenPotSound, transform.position);
            }
        }

        /// <summary>
        /// Effects are applied only when InventoryManager.UseItem accepts the item, and after that
        /// one unit is consumed.
        /// </summary>
        public void OnItemClicked(Item clickedItem)
        {
            if (clickedItem == null) return;

            if (InventoryManager.Instance.UseItem(clickedItem))
            {
                ApplyItemEffects(clickedItem);
                
                InventoryManager.Instance.ConsumeItem(clickedItem, 1);
                Debug.Log($"{clickedItem.itemName} başarıyla kullanıldı ve 1 adet envanterden düşüldü!");
            }
            else
            {
                Debug.Log("Bu item kullanılamaz.");
            }
        }

        /// <summary>
        /// Works like OnItemClicked but consumes no unit and writes no log; returns whether the
        /// item was accepted.
        /// </summary>
        public bool UseInventoryItem(Item item)
        {
            if (InventoryManager.Instance.UseItem(item))
            {
                ApplyItemEffects(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dispatches on item type. Rose, Key, Marcus and Parchment only log, the seven stones are
        /// passed on through OnStoneUsed, and unknown types log a warning.
        /// </summary>
        private void ApplyItemEffects(Item item)
        {
            switch (item.itemType)
            {
                case Item.ItemType.Potion:
                    UseGreenPotion(item);
                    
                    break;

                case Item.ItemType.Sword:
                    // Skipped when no sword was found in Awake; otherwise item.value is added as
                    // base damage.
                    sword?.IncreaseBaseDamage(item.value);
                    break;

                case Item.ItemType.Mushroom:
                    UseMushroomItem(item);
                    break;

                case Item.ItemType.Rose:
                case Item.ItemType.Key:
                case Item.ItemType.Marcus: // Woman Statue
                    Debug.Log($"{item.itemName} kullanıldı.");
                    break;
                
                case Item.ItemType.Parchment: // Eski yaz� i�eri�i
                    Debug.Log($"{item.itemName} kullanıldı.");
                    break;
                
                case Item.ItemType.TimeStone: //Time stone
                case Item.ItemType.LifeStone: //1.HP
                case Item.ItemType.DataStone: // Hard skin
                case Item.ItemType.DarkStone: // Crouch
                case Item.ItemType.PowerStone: // IQ
                case Item.ItemType.SoulStone: // Defen
                case Item.ItemType.RealityStone: // Damage
                    UseInfintyStone(item);
                    break;
                
                case Item.ItemType.Hat: // HAT
                    UseHat(item);
                    break;
                
                case Item.ItemType.DavutRing: // Davut Ring
                    UseDavutRing(item);
                    break;
                
                case Item.ItemType.Map: //Map
                    UseMapItem(item);
                    
                    break;
                
                default:
                    Debug.LogWarning($"ApplyItemEffects: Tanımlı değil {item.itemName}");
                    break;
            }
        }

        /// <summary>
        /// Static, so subscribers receive stones used by any controller; this class applies no
        /// stone effect itself.
        /// </summary>
        public static event System.Action<Item> OnStoneUsed;

        private void UseInfintyStone(Item item)
        {
            if (item == null) return;

            OnStoneUsed?.Invoke(item);
            Debug.Log($"{item.itemName} kullanıldı!");
        }

        public UnityEngine.UI.Button mapButton;
        /// <summary>
        /// InitializeHatAndMapStates in Start applies the current values of these flags to the map
        /// button and the hat.
        /// </summary>
        public bool hasUsedMap;
        public GameObject hatObject;
        public bool hasUsedHat;

        /// <summary>
        /// Any non-null item unlocks the map; the item's type is not checked here.
        /// </summary>
        public bool UseMapItem(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Geçersiz eşya!");
                return false;
            }

            hasUsedMap = true;
            UpdateMapButtonState();
            return true;
        }
        
        // Map button aktif et vs.
        public void UpdateMapButtonState()
        {
            if (mapButton != null)
            {
                mapButton.gameObject.SetActive(hasUsedMap);
                Debug.Log($"Harita butonu {(hasUsedMap ? "açık" : "kapalı")} durumda!");
            }
            else
            {
                Debug.LogWarning("Harita butonu bulunamadı!");
            }
        }
        
        public void InitializeHatAndMapStates()
        {
            UpdateMapButtonState();
            HatEffect();
        }
        
        public bool UseHat(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Geçersiz eşya!");
                return false;
            }

            hasUsedHat = true;
            HatEffect();
            return true;
        }
        
        public void HatEffect()
        {
            if (hatObject != null)
            {
                hatObject.SetActive(hasUsedHat);
                Debug.Log("Şapka aktif edildi!");
            }
            else if (hatObject == null)
            {
                Debug.LogError("hatObject atanmadı! Lütfen Unity Inspector'dan bir nesne atayın.");
            }
        }

        public bool UseDavutRing(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Ge�ersiz ��e!");
                return false;
            }
            DavutEffect();

            return true;
        }
        /// <summary>
        /// The visual and the push both last darknessEffectDuration. Each use starts its own push
        /// coroutine, so overlapping uses push twice as often.
        /// </summary>
        public void DavutEffect()
        {
            if (darknessEffectPrefab != null)
            {
                GameObject darknessEffectInstance = Instantiate(darknessEffectPrefab, transform.position, Quaternion.identity);
                darknessEffectInstance.transform.parent = transform; 
                Destroy(darknessEffectInstance, darknessEffectDuration);
            }
            // Spider'lar� itmek i�in
            StartCoroutine(SpiderPushCoroutine());
            usedDavutRing = true;
        }
        
        /// <summary>
        /// Ticks every 0.5 seconds until the tick count reaches the duration, so 30 seconds gives
        /// 60 pushes. Each tick applies an outward impulse of pushForce to Spider-tagged colliders
        /// with a Rigidbody inside pushRadius; a spider exactly at the character's position gets a
        /// zero direction and does not move.
        /// </summary>
        private IEnumerator SpiderPushCoroutine()
        {
            float timer = 0f;

            while (timer < darknessEffectDuration)
            {
                Collider[] colliders = Physics.OverlapSphere(transform.position, pushRadius);
                foreach (var collider in colliders)
                {
                    if (collider.CompareTag("Spider") && collider.TryGetComponent(out Rigidbody rb))
                    {
                        Vector3 pushDirection = (collider.transform.position - transform.position).normalized;
                        rb.AddForce(pushDirection * pushForce, ForceMode.Impulse);
                        Debug.Log("spider pushed used.");
                    }
                }

                timer += 0.5f;
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Sets UsedMushroom and grants 100 experience through GainExperience, which can trigger a
        /// level-up.
        /// </summary>
        public bool UseMushroomItem(Item item)
        {
            if (item == null)
            {
                Debug.LogError("Ge�ersiz ��e!");
                return false;
            }
            Debug.Log("Mushroom used.");
            UsedMushroom = true;
            GainExperience(100);
            Debug.Log("50 EXP GA�N.");

            return true;
        }

        public bool UsedMushroom { get; internal set; }

        /// <summary>
        /// Restores item.value up to maxHealth, so 900/1000 with a 300 potion ends at 1000. At full
        /// health nothing changes and false is returned, and ApplyItemEffects does not read that
        /// result.
        /// </summary>
        private bool UseGreenPotion(Item item)
        {
            float healthToRestore = item.value;
            if (currentHealth < maxHealth)
            {
               

                currentHealth += healthToRestore;
                if (currentHealth > maxHealth)
                {
                    currentHealth = maxHealth;
                }

                UpdateHealthUI();

                Debug.Log("Green Potion kullan�ld�! Sa�l�k art�r�ld�. Yeni Sa�l�k: " + currentHealth);

                PlayPotUseEffect();
                return true;
            }

            Debug.Log("Can zaten maksimum de�erde!");
            return false;
        }

        private bool UseSwordItem(Item item)
        {
            int swordDamageToAdd = item.value;

            if (sword != null)
            {
                sword.IncreaseBaseDamage(swordDamageToAdd);

                Debug.Log($"Sword damage arttı! Yeni swordDamage: {swordDamageToAdd}, �ncresedSwordAttackDamage: {swordDamageToAdd}");
                return true;
            }

            Debug.LogError("Sword bulunamadı!");
            return false;
        }
        #endregion  ILIF

        #region TapEnum

        /// <summary>
        /// Exactly one of the HandEmpty, Sword and Wizard layers gets weight 1, because the hand
        /// flags are mutually exclusive.
        /// </summary>
        void UpdateLayerWeights()
        {
            float swordLayerWeight = (holdingSword1 && !handEmpty1) ? 1f : 0f;
            float asaLayerWeight = (holdingAsa1 && !handEmpty1) ? 1f : 0f;
            float handEmptyWeight = handEmpty1 ? 1f : 0f;

            animator.SetLayerWeight(animator.GetLayerIndex("HandEmpty Layer"), handEmptyWeight);
            animator.SetLayerWeight(animator.GetLayerIndex("Sword Layer"), swordLayerWeight);
            animator.SetLayerWeight(animator.GetLayerIndex("Wizard Layer"), asaLayerWeight);
        }
        /// <summary>
        /// Keys 1, 2 and 3 select empty hand, staff and sword. Staff and sword switch only once
        /// chosen in levelUpScript; otherwise the current state stays. Animator bools, holder
        /// visibility and layer weights are rewritten every frame, not only on a key press.
        /// </summary>
        void HandleWeaponSwitching()
        {
            // E�er "1" tu�una bas�l�rsa (handEmpty)
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                holdingSword1 = false;
                holdingAsa1 = false;
                handEmpty1 = true;
            }

            // E�er "2" tu�una bas�l�rsa (Asa)
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (levelUpScript.chosenStaff)
                {
                    holdingSword1 = false;
                    holdingAsa1 = true;
                    handEmpty1 = false;
                }
            }

            // E�er "3" tu�una bas�l�rsa (K�l��)
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (levelUpScript.chosenSword)
                {
                    holdingSword1 = true;
                    holdingAsa1 = false;
                    handEmpty1 = false;
                }
            }

            // Animator parametreleri g�ncelleme
            animator.SetBool("HoldingSword", holdingSword1);
            animator.SetBool("HoldingAsa", holdingAsa1);
            animator.SetBool("HandEmpty", handEmpty1);

            // Objelerin aktifli�ini g�ncelle (Opsiyonel)
            swordHolder.SetActive(holdingSword1);
            asaHolder.SetActive(holdingAsa1);

            UpdateLayerWeights(); // Katmanlar� i�leme koyma.
        }
        #endregion Enum

        #region TapTextUI

        /// <summary>
        /// Runs every frame while alive and uses TMP format arguments, so health reads like "
        /// HEALTH : 750 / 1000.0". The attack speed line shows the isSwordAttackSpeed field, not
        /// CalculateSwordAttackSpeed.
        /// </summary>
        public void UpdateTapUI()
        {
           // Health UI g�ncelle
            healthTextPanel.SetText(" HEALTH : {0:F0} / {1:F1}", currentHealth, maxHealth);

            // Sword Attack Damage UI'i g�ncelle
            swordAttackSpeedText.SetText(" ATTACKSPEED : {0:F1}",  isSwordAttackSpeed);

            // IQ (Level) UI'i g�ncelle
            intelligenceText.SetText(" IQ : {0}",  currentLevel);

            // Defans UI'i g�ncelle
            defansText.SetText(" DEFENS : {0}",  defense);

          
        }
        #endregion TapUI
        
        #region Olric 
        // Olric powerunu kullanmak i�in KeyCode.F
        [SerializeField] private float teleportCooldown = 5f; // Ula��m s�resi super key
        /// <summary>
        /// Starts far in the past, so the first F press is never blocked by the 5-second cooldown.
        /// </summary>
        private float lastTeleportTime = -999f; 
        /// <summary>
        /// Added in world space, so the worker lands 3 units along world X whichever way the
        /// character faces.
        /// </summary>
        public Vector3 teleportOffset = new Vector3(3f, 0f, 0f);

        /// <summary>
        /// Needs the F key, the Olric choice in levelUpScript and an elapsed cooldown. The time is
        /// recorded only after a teleport.
        /// </summary>
        private void HandleWorkerTeleport()
        {
            if (Input.GetKeyDown(KeyCode.F)  && levelUpScript.chosenOlric && Time.time - lastTeleportTime >= teleportCooldown)
            {
                Vector3 teleportDestination = transform.position + teleportOffset; 
                teleportSystem.TeleportWorker(workerPrefab, teleportDestination);
                lastTeleportTime = Time.time;
            }
        }
        #endregion Olric

        #region KickAbility
        [SerializeField] 
        public bool isCrouching = false;
        private GameObject crouchEffectInstance;
        /// <summary>
        /// Blocks a second activation and a second coroutine while the effect is showing.
        /// </summary>
        private bool crouchEffectActive = false;

       
        
        /// <summary>
        /// Called from the crouch animation. Shows the pooled effect at the character for 4 seconds
        /// and sets isCrouching during that time; events within those 4 seconds are ignored.
        /// </summary>
        public void OnCrouchAnimationEvent()
        {
            if (crouchEffectPrefab != null && crouchEffectInstance != null && !crouchEffectActive)
            {
                isCrouching = true; // Ba�lang��ta effect d���r�l�r.
                crouchEffectInstance.SetActive(true);
                crouchEffectInstance.transform.position = transform.position;
                crouchEffectActive = true;

                StartCoroutine(ResetCrouchEffect(4f));
            }
        }

        private IEnumerator ResetCrouchEffect(float duration)
        {
            yield return new WaitForSeconds(duration);

            isCrouching = false; 
            crouchEffectInstance.SetActive(false);
            crouchEffectActive = false;
        }

        #endregion KickAbility
        
        /// <summary>
        /// Uses the manager found in Start, while item use goes through InventoryManager.Instance.
        /// </summary>
        public void PlayerAddItemToInventory(Item item)
        {
            if (item != null)
            {
                inventoryManager.AddItemToInventory(item);
                Debug.Log($"{item.name}İtem CH40'a temas yoluyla envantere eklendi.");
            }
        }


        #region Mission

        public void AddExperienceFromMission(int missionRewardExp)
        {
            GainExperience(missionRewardExp);

            Debug.Log(" GÖREVDEN EXP ALDIK ");
        }

      /// <summary>
      /// Sword-tagged objects are ignored before any mission check. Only an uncompleted Find
      /// mission reacts: contact completes it when the ItemController's Item is the same reference
      /// as the mission's targetObject, and the object is destroyed unless it is persistent.
      /// </summary>
      private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Sword"))
            {
                return;
            }

            if (missionManager == null)
            {
                Debug.LogError("MissionManager referansı atanmadı!");
                return;
            }

            if (missionManager.currentMission == null)
            {
                Debug.Log("currentMission null! Henüz bir görev kabul edilmemiş."); // Debug sonu� yazd�rma.
                return;
            }

            if (missionManager.currentMission.missionType == MissionType.Find &&
                !missionManager.currentMission.isCompleted)
            {
                ItemController obj = other.gameObject.GetComponent<ItemController>();

                if (obj == null)
                {
                    Debug.Log("ItemController bileşeni nesne üzerinde bulunamadı! Görevle ilişkili değil.");
                    return;
                }

                if (obj.Item == null)
                {
                    Debug.LogError("ItemController.Item null! Nesne geçerli bir görev objesi değil.");
                    return;
                }

                if (obj.Item == missionManager.currentMission.targetObject)
                {
                    Debug.Log("Görev hedef objesi ile temas edildi.");

                    missionManager.CompleteMissionManager(missionManager.currentMission);

                    if (!obj.isPersistent)
                    {
                        Destroy(obj.gameObject);
                        Debug.Log("Görev başarılı! Hedef obje bulundu ve kaldırıldı: " + missionManager.currentMission.targetObject.name);
                    }
                    else
                    {
                        Debug.Log("Görev başarılı! Hedef obje bulundu ancak kalıcı olduğu için kaldırılmadı: " + missionManager.currentMission.targetObject.name);
                    }

                    Debug.Log("Görev başarılı! Hedef obje bulundu: " + missionManager.currentMission.targetObject.name);
                }
                else
                {
                    Debug.Log("Bu nesne görev hedefi değil, temas edilen obje: " + obj.Item.name);
                }
            }
        }
        #endregion Mission
    }
