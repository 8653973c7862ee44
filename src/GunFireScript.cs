using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// Fires rigidbody bullets from AtesCikisNoktasi while the player is alive and the worker is not
/// selected; F reloads to a full magazine.
/// </summary>
public class GunFireScript : MonoBehaviour
{
    public GameObject AtesCikisNoktasi;
    public bool AtesEdebilir;
    public float ReloedSpeed = 0.3f;
    public float Menzil = 600f;
    public float bulletSpeed = 50f;

    public ParticleSystem MuzzleFlash;
    private AudioSource SesKaynak;
    int bulletLeft;
    bool shooting;
    bool readyToShoot;
    bool reloading;
    private Ch40Controller ch40Controller;

    public BulletScriptable bulletScriptable;
    GameObject currentBulletPrefab;
    private float bulletDamage = 20f;
    public TextMeshProUGUI mermiText;
    float shotCooldown = 0f;

    public WorkerController workerController;

    public int magazineSize = 30;
    public int bulletsPerTap = 1;
    public bool allowButtonHold = true;
    public float timeBetweenShots = 0.1f;

    void Awake()
    {
        bulletLeft = magazineSize;
        readyToShoot = true;
    }

    public AudioClip reloadSound;
    public AudioClip atesSound;

    void Start()
    {
        // Starts on the first prefab; ChangeBulletPrefab later maps build level 2 to this same
        // index 0.
        currentBulletPrefab = bulletScriptable.bulletPrefabs[0];
        bulletLeft = magazineSize;
        readyToShoot = true;
        SesKaynak = GetComponent<AudioSource>();
        ch40Controller = GetComponentInParent<Ch40Controller>();
    }
    private bool shouldFire;

    /// <summary>
    /// The ammo text is refreshed every frame, even while the worker is selected, but not once the
    /// player is dead because of the early return.
    /// </summary>
    void Update()
    {
        if (ch40Controller.playerDead)
        {
            return;
        }
        // Eğer oyuncu seçiliyse hiçbir mermi atılmasını engelle
        if (!workerController.IsSelected)
        {
            // Normal atış için: Eğer oyuncu seçili değilse girdileri kontrol ediyoruz
            if (allowButtonHold)
            {
                // Eğer sürekli basılıysa atış işlemi
                shooting = Input.GetKey(KeyCode.Mouse0);
            }
            else
            {
                // Her tıklamada bir kez atış işlemi
                shooting = Input.GetKeyDown(KeyCode.Mouse0);
            }

            // UI üzerinden tıklama durumunu kontrol et
            if (shooting && !EventSystem.current.IsPointerOverGameObject())
            {
                // UI üzerinde değilsek mermi atılabilir
                shouldFire = true;
            }
            else
            {
                shouldFire = false;
            }

            // Eğer "F" tuşuna basılırsa ve reload zaten yapılmıyorsa
            if (Input.GetKeyDown(KeyCode.F) && !reloading)
            {
                StartCoroutine(Reload());
            }

            // Firing needs all five: not mid-shot, not reloading, a click off the UI, ammo left and
            // the cooldown passed. With timeBetweenShots 0.1, held fire gives at most ten shots a
            // second.
            if (readyToShoot && !reloading && shouldFire && bulletLeft > 0 && Time.time >= shotCooldown)
            {
                // Mermi atış işlemi
                Shoot();
                shotCooldown = Time.time + timeBetweenShots;
            }
        }

        // Mermi sayısını, hasar gibi bilgileri UI'ye yazdırma
        mermiText.text = "Bullet:" + bulletLeft + "\n" + "Damage:" + bulletDamage;
    }

    // Ateş etme fonksiyonu
    private void Shoot()
    {
        readyToShoot = false;

        // Mermiyi oluştur
        GameObject bulletInstance = Instantiate(currentBulletPrefab, AtesCikisNoktasi.transform.position, AtesCikisNoktasi.transform.rotation);
        Rigidbody bulletRb = bulletInstance.GetComponent<Rigidbody>();
        // Position is set again after Instantiate so the bullet starts exactly at the muzzle
        // point.
        bulletInstance.transform.position = AtesCikisNoktasi.transform.position;
        // Mermiyi ileri doğru fırlat
        if (bulletRb != null)
        {
            // VelocityChange ignores the bullet's mass, so every prefab leaves at bulletSpeed
            // along the muzzle's local right axis, not its forward axis.
            bulletRb.AddForce(AtesCikisNoktasi.transform.right * bulletSpeed, ForceMode.VelocityChange);
        }
        MuzzleFlash.Play();
        // The one AudioSource is shared with the reload sound, so a shot cuts off a reload clip
        // that is still playing.
        SesKaynak.clip = atesSound;
        SesKaynak.Play();
        // Kullanılan mermi sayısını azalt
        bulletLeft--;

        // "F" basılıysa reload işlemi
        if (Input.GetKeyDown(KeyCode.F) && !reloading)
        {
            // Only when F is pressed on the same frame as a shot does readyToShoot stay false
            // until the reload ends.
            StartCoroutine(Reload());  // Reload işlemine geç
        }
        else
        {
            // Hemen yeni bir mermi atma
            readyToShoot = true;
        }
    }

    // Reloading fonksiyonu
    private IEnumerator Reload()
    {
        reloading = true;
        Debug.Log("Reload started");

        float reloadTime = ReloedSpeed;
        if (reloadSound != null && SesKaynak != null)
        {
            SesKaynak.clip = reloadSound;  // Reload sesini ata
            SesKaynak.Play();              // Oynat
        }
        float startTime = Time.time;
        // Waits ReloedSpeed seconds of scaled game time; bulletLeft is left unchanged until the
        // wait is over.
        while (Time.time < startTime + reloadTime)
        {
            yield return null;
        }

        // Reload işlemi tamamlandığında, mermi sayısını sıfırla
        bulletLeft = magazineSize;
        reloading = false;

        // Reload işlemi sonrası yeniden atış hazırlığını başlat
        readyToShoot = true;
        Debug.Log("Reload finished");
    }


    /// <summary>
    /// Levels start at 2, so level 2 uses index 0. With 3 prefabs, levels 2 to 4 are accepted and
    /// anything else only logs a warning.
    /// </summary>
    public void ChangeBulletPrefab(int currentLevel)
    {
        // currentLevel 2'den başlasa da, index 0'dan başlar.
        if (currentLevel >= 2 && currentLevel < bulletScriptable.bulletPrefabs.Length + 2) // 2 <= currentLevel aralığında
        {
            // Build levelini 2'den başlatmak için index hesaplanıyor
            currentBulletPrefab = bulletScriptable.bulletPrefabs[currentLevel - 2];
            // bulletFireRates must be at least as long as bulletPrefabs, or a valid level throws
            // here.
            timeBetweenShots = bulletScriptable.bulletFireRates[currentLevel - 2];
            bulletDamage = bulletScriptable.bulletDamages[currentLevel - 2];

            Debug.Log("ChangeBulletPrefab called with level: " + currentLevel);
            Debug.Log("currentBulletPrefab: " + currentBulletPrefab);

            Debug.Log("New bullet damage: " + bulletScriptable.bulletDamages[currentLevel - 2]);

            // Yeniden mermi yükle
            bulletLeft = magazineSize; // Mermiyi yeniden yükle

            // Eğer mermi bitmişse, reload işlemi başlat
            if (bulletLeft <= 0 && !reloading)
            {
                Debug.Log("Starting reload from ChangeBulletPrefab");
                StartCoroutine(Reload());
            }
        }
        else
        {
            // Mesajı yazdırmak için currentLevel değerini kontrol et
            Debug.LogWarning("ChangeBulletPrefab: Invalid level value! Level: " + currentLevel);
        }

    }
}
