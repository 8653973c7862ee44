/*
 * Persists the player's position and active state, the character stats and the six ability flags
 * as pretty-printed JSON in Application.persistentDataPath, and restores them. Awake loads the
 * file when it exists and otherwise resets to starting values, and OnApplicationQuit saves.
 * LoadGame and ResetGame write the LevelUpScript chosen flags from Awake, so for objects present
 * at scene load the flags are set before LevelUpScript.Start applies them. SaveData is the flat
 * serializable record JsonUtility converts in both directions.
 */
using System.IO;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    public GameObject player;
    public Ch40Controller characterController;
    public LevelUpScript levelUpScript;
    public Transform resetPoint;

    private string saveFilePath;

    private void Awake()
    {
        // A single fixed path, so there is one save slot that each SaveGame overwrites.
        saveFilePath = Application.persistentDataPath + "/savefile.json";
        // Kayıt varsa yüklenir; yoksa oyun başlangıç değerleriyle başlar
        if (File.Exists(saveFilePath)) LoadGame();
        else ResetGame();
    }

    /// <summary>
    /// Progress is written when the application quits. Nothing in this class saves any earlier.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveGame();
    }

    public void SaveGame()
    {
        // Without player or characterController, nothing is written and any existing file stays as
        // it was.
        if (player == null || characterController == null) return;

        var saveData = new SaveData
        {
            posX = player.transform.position.x,
            posY = player.transform.position.y,
            posZ = player.transform.position.z,
            isActive = player.activeSelf,
            currentHealth = characterController.currentHealth,
            currentLevel = characterController.currentLevel,
            currentExp = characterController.currentExp,
            maxHealth = characterController.maxHealth,
            playerDead = characterController.playerDead,
            defense = characterController.defense,
            hasUsedMap = characterController.hasUsedMap,
            hasUsedHat = characterController.hasUsedHat,
            chosenSword = levelUpScript.chosenSword,
            chosenStaff = levelUpScript.chosenStaff,
            chosenChest = levelUpScript.chosenChest,
            chosenOlric = levelUpScript.chosenOlric,
            chosenKick = levelUpScript.chosenKick,
            chosenCrouch = levelUpScript.chosenCrouch
        };

        // The true argument pretty-prints the JSON. WriteAllText replaces the previous file
        // contents.
        string json = JsonUtility.ToJson(saveData, true);
        File.WriteAllText(saveFilePath, json);
    }

    public void LoadGame()
    {
        // Returns without changes when no file exists, leaving the current values in place.
        if (!File.Exists(saveFilePath)) return;

        string json = File.ReadAllText(saveFilePath);
        var saveData = JsonUtility.FromJson<SaveData>(json);

        // With a player, its saved position and active state are restored. Without one, the
        // controller's own transform is moved to respawnPoint instead, and the saved coordinates
        // go unused.
        if (player != null)
        {
            player.transform.position = new Vector3(saveData.posX, saveData.posY, saveData.posZ);
            player.SetActive(saveData.isActive);
        }
        else if (characterController != null && characterController.respawnPoint != null)
        {
            Debug.Log("Karakter ölü olarak kaydedildiği için respawn noktasına taşınıyor.");
            characterController.transform.position = characterController.respawnPoint.position;
            characterController.transform.rotation = characterController.respawnPoint.rotation;
        }

        // Stats are copied before the UI refresh calls so the bars and the hat/map state show the
        // loaded values. Ability flags are restored only when characterController is set.
        if (characterController != null)
        {
            characterController.currentHealth = saveData.currentHealth;
            characterController.currentLevel = saveData.currentLevel;
            characterController.currentExp = saveData.currentExp;
            characterController.maxHealth = saveData.maxHealth;
            characterController.defense = saveData.defense;
            characterController.playerDead = saveData.playerDead;
            characterController.hasUsedMap = saveData.hasUsedMap;
            characterController.hasUsedHat = saveData.hasUsedHat;

            // bar, exp, state paneline güncellemeleri
            characterController.UpdateHealthUI();
            characterController.UpdateExpUI();
            characterController.InitializeHatAndMapStates();

            levelUpScript.chosenSword = saveData.chosenSword;
            levelUpScript.chosenStaff = saveData.chosenStaff;
            levelUpScript.chosenChest = saveData.chosenChest;
            levelUpScript.chosenOlric = saveData.chosenOlric;
            levelUpScript.chosenKick = saveData.chosenKick;
            levelUpScript.chosenCrouch = saveData.chosenCrouch;
        }

        // hâlâ ölüyse, ölü moda geçiriyoruz
        if (characterController != null && characterController.playerDead)
        {
            characterController.StartCoroutine(characterController.RespawnCharacter());
        }
    }
    public void ResetGame()
    {
        // Once the file is deleted, every later Awake also resets until SaveGame writes a new one.
        if (File.Exists(saveFilePath))
        {
            File.Delete(saveFilePath);
            Debug.Log("Kaydedilen dosya silindi!");
        }

        if (player != null)
        {
            // Without resetPoint the player goes to the world origin and keeps its current
            // rotation.
            if (resetPoint != null)
            {
                player.transform.position = resetPoint.position;
                player.transform.rotation = resetPoint.rotation;
            }
            else
            {
                player.transform.position = Vector3.zero;
            }
            player.SetActive(true);
        }

        if (characterController != null)
        {
            // Max and current health are set to 1000, and level and experience to 0. playerDead
            // and defense keep their current values.
            characterController.maxHealth = 1000f;
            characterController.currentHealth = 1000f;
            characterController.currentLevel = 0;
            characterController.currentExp = 0;
            characterController.hasUsedMap = false;
            characterController.hasUsedHat = false;

            // UI ve temel state’i sıfırla
            characterController.UpdateHealthUI();
            characterController.UpdateExpUI();
            characterController.InitializeHatAndMapStates();
            characterController.UpdatePlayerAttributes();

            // When this runs from Awake, LevelUpScript.Start sees every flag false, hides all six
            // HUD buttons and keeps all six in the pool.
            levelUpScript.chosenSword = false;
            levelUpScript.chosenStaff = false;
            levelUpScript.chosenCrouch = false;
            levelUpScript.chosenOlric = false;
            levelUpScript.chosenKick = false;
            levelUpScript.chosenChest = false;
        }
        Debug.Log("Oyun sıfırlandı!");
    }

    /// <summary>
    /// Field names become the JSON keys, so a file lacking a key loads that field with its default
    /// value.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public bool playerDead;
        public float posX, posY, posZ;
        public bool isActive;
        public float currentHealth;
        public int currentLevel, currentExp;
        public float defense, maxHealth;
        public bool hasUsedMap, hasUsedHat;
        public bool chosenSword, chosenStaff, chosenChest, chosenOlric, chosenKick, chosenCrouch;
    }
}
