using UnityEngine;

public class LightSwitcher : MonoBehaviour
{
    public Light directionalLight1; // First directional light
    public Light directionalLight2; // Second directional light
    /// <summary>
    /// Each light stays on for switchInterval seconds of scaled time; exactly one of the two is
    /// enabled at a time.
    /// </summary>
    public float switchInterval = 720f; // 720 seconds for 12 minutes

    private float timer = 0f;
    private bool isFirstLightActive = true;

    void Start()
    {
        // Start with the first light active, second inactive
        SetActiveLight(isFirstLightActive);
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= switchInterval)
        {
            // The timer is reset to 0 rather than reduced, so any time over the interval on that
            // frame is lost.
            timer = 0f;
            isFirstLightActive = !isFirstLightActive; // Toggle between true and false
            SetActiveLight(isFirstLightActive);
        }
    }

    private void SetActiveLight(bool useFirstLight)
    {
        directionalLight1.enabled = useFirstLight;
        directionalLight2.enabled = !useFirstLight;
    }
}
