using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Pooled floating damage number: Initialize reuses the object, and Update hides it once lifetime
/// has passed.
/// </summary>
public class DamageIndicator : MonoBehaviour
{
    public float lifetime = 0.6f; // Süre
    public float minDist = 2; // Minimum mesafe
    public float maxDist = 5; // Maksimum mesafe
    public Text text; // UI üzerindeki hasar metni
    public Vector3 iniPos; // Başlangıç pozisyonu
    public Vector3 TargetPos; // Hedef pozisyon

    float timer; // Sayaç değişkeni

    public void Initialize(Vector3 position, float damage) // Başlatma fonksiyonu
    {
        gameObject.SetActive(true); // Nesneyi aktif et
        timer = 0; // Sayacı sıfırla
        transform.position = position; // Pozisyonu ayarla
        transform.localScale = Vector3.zero; // Ölçeği sıfırla
        text.color = Color.white; // Metin rengini beyaz yap

        text.text = damage.ToString(); // Hasar değerini metne ekle

        // Only the z euler of a random rotation is used, so the drift direction is a random angle
        // in the screen plane.
        float angle = Random.rotation.eulerAngles.z; // Rastgele bir açı al
        float randomDist = Random.Range(minDist, maxDist); // Rastgele bir mesafe al
        iniPos = position; // Başlangıç pozisyonunu ayarla
        // The offset (d, d, 0) is rotated about z, so the travel length is d times the square root
        // of two. For example, d = 3 gives about 4.24 units.
        TargetPos = iniPos + (Quaternion.Euler(0, 0, angle) * new Vector3(randomDist, randomDist, 0)); // Hedef pozisyonu hesapla
        // Looking at the point mirrored away from the camera makes the text face away from it, so
        // UI text reads the right way round instead of mirrored.
        transform.LookAt(transform.position * 2 - Camera.main.transform.position); // Kameraya doğru bak

        // Animasyonları ayarla
        transform.DOMove(TargetPos, lifetime).SetEase(Ease.OutCubic);
        // Scale pops in over the first half of lifetime; the fade fills the second half, so both
        // end together with the move.
        transform.DOScale(Vector3.one, lifetime * 0.5f).SetEase(Ease.OutBack);
        text.DOFade(0, lifetime * 0.5f).SetEase(Ease.InQuad).SetDelay(lifetime * 0.5f);
    }

    private void Update()
    {
        timer += Time.deltaTime; // Sayaç değerini artır
        // Deactivation is driven by this timer, not by tween completion, so SetDamageText
        // resetting the timer extends visibility past the tweens.
        if (timer > lifetime) // Eğer sayaç süreyi geçerse
        {
            gameObject.SetActive(false); // Nesneyi pasif hale getir
        }
    }

    // Hasar metnini güncelleme fonksiyonu
    public void SetDamageText(float damage)
    {
        text.text = damage.ToString(); // Hasar değerini metne ekle
        timer = 0; // Sayacı sıfırla
    }
}
