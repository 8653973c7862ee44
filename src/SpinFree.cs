using UnityEngine;

/// <summary>
/// Moves this object on an ellipse around centerPoint. It also spins worldObject and carries it on
/// a circle of the given radius.
/// </summary>
public class SpinFree : MonoBehaviour
{
    [Header("Orbit Settings")]
    public Transform centerPoint; // Merkez nokta
    public float xRadius = 5f; // X ekseninde dönü yarıçapı
    public float yRadius = 3f; // Y ekseninde dönü yarıçapı
    [Range(0, 5)] public float orbitSpeed = 1f; // Yrnge hz

    [Header("Rotation Settings")]
    public GameObject worldObject; // Tm sahneyi kontrol edecek nesne
    [Range(0, 100)] public float rotationSpeed = 10f; // fke kendi erafnda dnme hz

    [Header("Radial Orbit")]
    public float radius = 500f; // Evrenin Boyutunu Tayin edecek 

    private Vector3 orbitPosition = Vector3.zero; // Scriptin bulunduu nesnenin konumu
    private Vector3 radialPosition = Vector3.zero; // User eval nesnenin konumu
    private float angle = 0f; // Orbit iin ak deeri
    private Transform worldTransform; // World objeyi kONTROL ETMEK I SRIPT

    void Start()
    {
        if (worldObject != null)
        {
            worldTransform = worldObject.transform; // World objesinin transform bileenini al
        }
        else
        {
            Debug.LogWarning("World Object not assigned!");
        }
    }

    void Update()
    {
        // Both references are needed, otherwise nothing moves that frame.
        if (worldTransform == null || centerPoint == null)
            return;

        // Scriptin bulunduu nesneyi merkez nokta etrafnda dndrr

        angle = (angle + orbitSpeed * Time.deltaTime) % (2 * Mathf.PI);

        // The angle wraps at 2π. orbitSpeed is in radians per second, so 1 makes a lap in about
        // 6.3 s.
        float x = Mathf.Sin(angle);
        float z = Mathf.Cos(angle);

        orbitPosition.x = x * xRadius + centerPoint.position.x;
        orbitPosition.y = centerPoint.position.y;
        // yRadius scales the Z axis and the orbit stays level with centerPoint. With radii 5 and
        // 3, angle 0 gives offset (0, 3) and π/2 gives (5, 0).
        orbitPosition.z = z * yRadius + centerPoint.position.z;

        transform.position = orbitPosition;

        // rotationSpeed is in degrees per second about the world object's own up axis.
        worldTransform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime, Space.Self);

        // World etrafnda dnen radial orbit hareketi

        float radialAngle = Time.time * 0.2f;

        // This is driven by Time.time, not orbitSpeed. At 0.2 rad/s, one lap takes about 31.4 s.
        float radialX = Mathf.Sin(radialAngle);
        float radialZ = Mathf.Cos(radialAngle);

        radialPosition.x = radialX * radius + centerPoint.position.x;
        radialPosition.y = centerPoint.position.y;
        radialPosition.z = radialZ * radius + centerPoint.position.z;

        // Setting the position every frame overrides any other movement of worldObject.
        worldTransform.position = radialPosition;
    }
}
