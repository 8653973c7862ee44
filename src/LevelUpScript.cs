/*
 * Runs the level-up choice among six abilities, with a pool of unchosen names and per-ability
 * sprites, sounds and HUD buttons all keyed by the same strings. Start builds the maps, fills the
 * pool and applies the chosen flags, which SaveSystem may already have set from its Awake.
 * ShowLevelUpPanel shuffles a copy of the pool and fills up to two panel buttons. A click runs
 * OnOptionSelected and then PlaySound: the flag is set and stored in PlayerPrefs, some controller
 * abilities are unlocked, the ability's HUD button is shown, the name leaves the pool and the
 * panel closes. ListExtensions supplies the in-place shuffle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using StarterAssets;

public class LevelUpScript : MonoBehaviour
{
    /// <summary>
    /// Pool of names still on offer. It is serialized, so any names set in the Inspector stay, and
    /// Start appends all six after them.
    /// </summary>
    [SerializeField] private List<string> unchosenAbilities = new List<string>();
    /// <summary>
    /// Optional: every call made on it here is null-checked.
    /// </summary>
    [SerializeField] private Ch40Controller ch4OController;
    [SerializeField] private ThirdPersonController thirdPersonController;
    [SerializeField] private GameObject levelUpPanel;
    [SerializeField] private Button chestButton;
    [SerializeField] private Button olricButton;
    [SerializeField] private Button crouchButton;
    [SerializeField] private Button kickButton;
    [SerializeField] private Button staffButton;
    [SerializeField] private Button swordButton;
    /// <summary>
    /// The flags are public so SaveSystem can write them before Start and read them when saving.
    /// ApplyInitialStates reads them once.
    /// </summary>
    public bool chosenSword;
    public bool chosenStaff;
    public bool chosenChest;
    public bool chosenOlric;
    public bool chosenKick;
    public bool chosenCrouch;
    /// <summary>
    /// Set true only by a selection in the panel. Flags restored at start leave these false.
    /// </summary>
    public bool CanChest { get; private set; }
    public bool CanKick { get; private set; }
    [SerializeField] private Sprite swordSprite;
    [SerializeField] private Sprite staffSprite;
    [SerializeField] private Sprite chestSprite;
    [SerializeField] private Sprite olricSprite;
    [SerializeField] private Sprite kickSprite;
    [SerializeField] private Sprite crouchSprite;
    [SerializeField] private AudioClip swordSound;
    [SerializeField] private AudioClip staffSound;
    [SerializeField] private AudioClip chestSound;
    [SerializeField] private AudioClip olricSound;
    [SerializeField] private AudioClip kickSound;
    [SerializeField] private AudioClip crouchSound;
    [SerializeField] private AudioSource audioSource; // AudioSource refer

    /// <summary>
    /// All three maps use the keys Sword, Staff, Chest, Olric, Kick and Crouch. A name missing from
    /// a map is skipped by the ContainsKey checks.
    /// </summary>
    private Dictionary<string, Sprite> spriteMap;
    private Dictionary<string, AudioClip> soundMap;
    private Dictionary<string, Button> buttonMap;

    void Start()
    {
        // AudioSource referansını al
        if (audioSource == null)
        {
            // Falls back to an AudioSource on this GameObject. If there is none, PlaySound stays
            // silent.
            audioSource = GetComponent<AudioSource>();
        }

        if (thirdPersonController == null)
        {
            // FindObjectOfType returns the first active instance in the scene, or null.
            thirdPersonController = FindObjectOfType<ThirdPersonController>();
        }

        if (thirdPersonController == null)
        {
            Debug.LogError("ThirdPersonController bulunamadı! Lütfen sahnede olduğundan emin olun.");
        }

        // Sprite ve SFX haritaları
        spriteMap = new Dictionary<string, Sprite>()
        {
            {"Sword", swordSprite},
            {"Staff", staffSprite},
            {"Chest", chestSprite},
            {"Olric", olricSprite},
            {"Kick", kickSprite},
            {"Crouch", crouchSprite}
        };

        soundMap = new Dictionary<string, AudioClip>()
        {
            {"Sword", swordSound},
            {"Staff", staffSound},
            {"Chest", chestSound},
            {"Olric", olricSound},
            {"Kick", kickSound},
            {"Crouch", crouchSound}
        };

        // Butonları bir map’te toplayın
        buttonMap = new Dictionary<string, Button>()
        {
            { "Sword", swordButton },
            { "Staff", staffButton },
            { "Chest", chestButton },
            { "Olric", olricButton },
            { "Kick", kickButton },
            { "Crouch", crouchButton }
        };

        // Tüm yetenekleri tutan liste
        unchosenAbilities.AddRange(new List<string>
        {
            "Sword", "Staff", "Chest", "Olric", "Kick", "Crouch"
        });
        // Runs last so the maps and the pool exist before the flags are applied.
        ApplyInitialStates();
    }
    /// <summary>
    /// Shows or hides each HUD button from its flag, then removes the chosen names. For example,
    /// with chosenSword and chosenKick true, Staff, Chest, Olric and Crouch stay in the pool.
    /// </summary>
    private void ApplyInitialStates()
    {
        // Bu metod artık yalnızca Start'ta bir kez çağrılıyor
        UpdateAbility("Sword", chosenSword);
        UpdateAbility("Staff", chosenStaff);
        UpdateAbility("Chest", chosenChest);
        UpdateAbility("Olric", chosenOlric);
        UpdateAbility("Kick", chosenKick);
        UpdateAbility("Crouch", chosenCrouch);

        // Seçilenleri unchosenAbilities'ten çıkar
        if (chosenSword) unchosenAbilities.Remove("Sword");
        if (chosenStaff) unchosenAbilities.Remove("Staff");
        if (chosenChest) unchosenAbilities.Remove("Chest");
        if (chosenOlric) unchosenAbilities.Remove("Olric");
        if (chosenKick) unchosenAbilities.Remove("Kick");
        if (chosenCrouch) unchosenAbilities.Remove("Crouch");
    }
    public void ShowLevelUpPanel()
    {
        // With no panel assigned, or with an empty pool, the call does nothing.
        if (levelUpPanel == null) return;

        if (unchosenAbilities.Count == 0)
        {
            Debug.Log("Seçilecek ability kalmadı, panel açılmayacak.");
            return;
        }

        // The panel is activated before the lookup because GetComponentsInChildren without
        // includeInactive skips inactive objects and would find nothing under a hidden panel. For
        // the same reason, a button hidden by an earlier call is not returned.
        levelUpPanel.SetActive(true);

        // Bu paneldeki butonları al
        Button[] buttons = levelUpPanel.GetComponentsInChildren<Button>();

        // unchosenAbilities'teki sırayı kopyalayıp karıştırın
        List<string> shuffled = new List<string>(unchosenAbilities);
        // A copy is shuffled so the pool order is kept. The first two entries (or the one left)
        // become the offer.
        shuffled.Shuffle();

        // Kalan yetenek sayısını aşan butonları kapatın
        for (int i = shuffled.Count; i < buttons.Length; i++)
        {
            // Buttons past the pool size are switched off. With one ability left and three
            // buttons, buttons[1] and buttons[2] are hidden.
            buttons[i].gameObject.SetActive(false);
        }

        // With two buttons, the first offers shuffled[0] (the last ability left is offered alone)
        // and the second is filled while at least two abilities remain.
        if (buttons.Length >= 2)
        {
            // Birinci butonu yapılandır
            ConfigureButton(buttons[0], shuffled[0]);
            // İkinci butonu yapılandır
            if (shuffled.Count >= 2) ConfigureButton(buttons[1], shuffled[1]);
        }
    }

    /// <summary>
    /// RemoveAllListeners clears only listeners added from script, so handlers from an earlier
    /// offer do not stack, while Inspector-assigned ones remain. Listeners run in the order added,
    /// so the choice is applied before the sound plays.
    /// </summary>
    private void ConfigureButton(Button button, string ability)
    {
        // Eski dinlemeleri kaldır
        button.onClick.RemoveAllListeners();

        // Yeni dinleyici ekle
        button.onClick.AddListener(() => OnOptionSelected(ability));
        button.onClick.AddListener(() => PlaySound(ability)); // SFX dinleyici

        // Butondaki metni ayarla
        TMP_Text buttonText = button.GetComponentInChildren<TMP_Text>();
        if (buttonText != null) buttonText.text = ability;

        // Butondaki resmi değiştir
        Image buttonImage = button.GetComponentInChildren<Image>();
        // GetComponentInChildren checks the button's own GameObject first, so an Image on the
        // button itself gets the sprite before any child image.
        if (buttonImage != null && spriteMap.ContainsKey(ability))
        {
            buttonImage.sprite = spriteMap[ability];
        }
    }

    /// <summary>
    /// PlayOneShot lets a clip play on the source without stopping one that is already playing.
    /// </summary>
    private void PlaySound(string ability)
    {
        if (audioSource != null && soundMap.ContainsKey(ability))
        {
            audioSource.PlayOneShot(soundMap[ability]);
        }
    }

    /// <summary>
    /// Olric, Kick and Crouch are also passed to ch4OController.SetPlayerAbility. A name outside
    /// the six cases sets no flag, but the panel still closes. Remove drops only the first matching
    /// entry from the pool.
    /// </summary>
    private void OnOptionSelected(string choice)
    {
        switch (choice)
        {
            case "Sword":
                chosenSword = true;
                PlayerPrefs.SetInt("chosenSword", 1);
                break;
            case "Staff":
                chosenStaff = true;
                PlayerPrefs.SetInt("chosenStaff", 1);
                break;
            case "Chest":
                chosenChest = true;
                CanChest = true;
                PlayerPrefs.SetInt("chosenChest", 1);
                break;
            case "Olric":
                chosenOlric = true;
                PlayerPrefs.SetInt("chosenOlric", 1);
                if (ch4OController != null)
                    ch4OController.SetPlayerAbility("Olric", true);
                break;
            case "Kick":
                chosenKick = true;
                CanKick = true;
                PlayerPrefs.SetInt("chosenKick", 1);
                if (ch4OController != null)
                    ch4OController.SetPlayerAbility("Kick", true);
                break;
            case "Crouch":
                chosenCrouch = true;
                PlayerPrefs.SetInt("chosenCrouch", 1);
                if (ch4OController != null)
                    ch4OController.SetPlayerAbility("Crouch", true);
                if (thirdPersonController != null)
                    thirdPersonController.EnableCrouchAbility();
                break;

        }

        // UI’da butonu görünür yapın
        UpdateAbility(choice, true);

        // Bu yeteneği unchosen listesinden çıkar
        unchosenAbilities.Remove(choice);

        // The name has already left the pool, so the next ShowLevelUpPanel cannot offer it again.
        levelUpPanel.SetActive(false);
        Debug.Log(choice + " selected!");
    }

    /// <summary>
    /// Only a name found in buttonMap has any effect. A true state also enables kick on
    /// ch4OController or crouch on thirdPersonController, while false only hides the button. A
    /// Crouch pick therefore calls EnableCrouchAbility both from OnOptionSelected and from here.
    /// </summary>
    private void UpdateAbility(string ability, bool state)
    {
        if (buttonMap.ContainsKey(ability))
        {
            buttonMap[ability].gameObject.SetActive(state);
            if (ability == "Kick" && ch4OController != null && state)
            {
                ch4OController.EnableKickAbility();
            }
            if (ability == "Crouch" && thirdPersonController != null && state)
            {
                thirdPersonController.EnableCrouchAbility();
            }
        }
    }
}

public static class ListExtensions
{
    /// <summary>
    /// Created once, so repeated shuffles continue one random sequence instead of re-seeding on
    /// each call.
    /// </summary>
    private static System.Random rng = new System.Random();

    /// <summary>
    /// Walks n down from the end, swapping each slot with a random index from 0 to n. For Count 3,
    /// n=2 swaps slot 2 with k in 0..2, then n=1 swaps slot 1 with k in 0..1, then the loop stops.
    /// Lists of 0 or 1 items are left unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Next(n + 1) yields 0..n inclusive, so an element may stay where it is, which every
            // order being equally likely requires.
            int k = rng.Next(n + 1);
            (list[k], list[n]) = (list[n], list[k]);
        }
    }
}
