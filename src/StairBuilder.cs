/*
 * Builds a spiral staircase out of reused step objects. Once the player presses C inside this
 * object's trigger, the steps fly out from a start point, spin in place for a while, fall under
 * gravity, and are then pulled back and hidden. Awake creates every step inactive and records its
 * target position and yaw. Update starts BuildStairs, whose last step's tween starts
 * StartWhirlwind, which in turn calls ResetStairs, so one key press drives the whole cycle.
 * isBuilding and isReady block the key until ResetStairs clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening; // DOTween 사용 필요

public class StairBuilder : MonoBehaviour
{
    [Header("Step Settings")]
    public int stepCount = 30;
    public GameObject stepPrefab;
    public float stepHeight = 2f;

    public float startRadius = 9f;
    public float endRadius = 14f;
    public Transform startPoint;

    public float angleStep = 30f;
    public float buildDelay = 0.1f;

    [Header("Whirlwind Settings")]
    public float rotateDuration = 20f;
    public float whirlwindTime = 60f;
    /// <summary>
    /// Seconds the fallen steps lie under gravity before ResetStairs gathers them.
    /// </summary>
    public float respawnDelay = 10f;

    private bool isReady = true;
    private List<GameObject> steps = new List<GameObject>();
    /// <summary>
    /// Target pose of each step, filled in Awake from startPoint's position at that moment, so
    /// moving startPoint later changes where steps emerge and return but not where they land.
    /// </summary>
    private List<Vector3> originalPositions = new List<Vector3>();
    private List<Quaternion> originalRotations = new List<Quaternion>();

    private bool isBuilding = false;
    private bool isPlayerInside = false;

    void Awake()
    {
        // 계단 생성
        for (int i = 0; i < stepCount; i++)
        {
            GameObject step = Instantiate(stepPrefab, Vector3.zero, Quaternion.identity, transform);
            step.SetActive(false);
            steps.Add(step);

            // t runs from 0 for the first step to 1 for the last, so the radius widens evenly from
            // startRadius to endRadius. With the defaults and 30 steps, step 15 gets t = 15/29 ≈
            // 0.517, radius ≈ 11.6, angle 450° (the same direction as 90°) and height 30 above
            // startPoint.
            float t = (float)i / (stepCount - 1);
            float radius = Mathf.Lerp(startRadius, endRadius, t);
            float angle = i * angleStep;

            Vector3 pos = startPoint.position + new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * radius, i * stepHeight, Mathf.Sin(angle * Mathf.Deg2Rad) * radius);
            originalPositions.Add(pos);
            originalRotations.Add(Quaternion.Euler(0, angle, 0));
        }
    }

    void Update()
    {
        // The key is read every frame here, since the trigger callbacks run only on physics steps.
        // isBuilding stays true for the whole build, spin, fall and reset cycle, so a press during
        // it is ignored.
        if (isPlayerInside && !isBuilding && isReady && Input.GetKeyDown(KeyCode.C))
        {
            StartCoroutine(BuildStairs());
        }
    }

    /// <summary>
    /// Using Stay rather than Enter keeps the flag true on every physics step while the player is
    /// within the trigger collider.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player")) isPlayerInside = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) isPlayerInside = false;
    }

    IEnumerator BuildStairs()
    {
        isBuilding = true;
        isReady = false;

        for (int i = 0; i < steps.Count; i++)
        {
            GameObject step = steps[i];
            DOTween.Kill(step.transform); // a return tween of the last reset must not hide this step
            step.SetActive(true);

            // Each step restarts from the start point at zero scale, so it grows and travels
            // outward to its recorded spot while turning one extra time.
            Vector3 startPos = startPoint.position;
            Vector3 endPos = originalPositions[i];
            step.transform.position = startPos;
            step.transform.rotation = originalRotations[i];
            step.transform.localScale = Vector3.zero;

            // DOTween 연출
            Sequence seq = DOTween.Sequence();
            seq.Append(step.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack));
            // The three tweens are joined, so they run together, and the sequence lasts as long as
            // the longest one, the 1.6 second move. With 30 steps and a 0.1 delay, the last
            // sequence starts after 2.9 seconds and the whirlwind after about 4.5.
            seq.Join(step.transform.DOMove(endPos, 1.6f).SetEase(Ease.OutCubic));
            seq.Join(step.transform.DORotate(originalRotations[i].eulerAngles + new Vector3(0, 360, 0), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.OutCubic));

            // The whirlwind starts when the last step's build tweens end, the last of all to end.
            if (i == steps.Count - 1)
                seq.OnComplete(() => StartCoroutine(StartWhirlwind()));

            yield return new WaitForSeconds(buildDelay);
        }
    }

    IEnumerator StartWhirlwind()
    {
        foreach (var step in steps)
        {
            // Each step spins about the world Y axis around its own pivot, one turn per
            // rotateDuration seconds, looping until killed below; the steps do not orbit the start
            // point.
            step.transform.DORotate(new Vector3(0, 360, 0), rotateDuration, RotateMode.WorldAxisAdd)
                .SetLoops(-1).SetEase(Ease.Linear);
        }

        yield return new WaitForSeconds(whirlwindTime);

        foreach (var step in steps)
        {
            // Stopping the spin before adding a Rigidbody leaves physics alone to move the step; a
            // step that already has a Rigidbody keeps it and only has gravity switched on.
            DOTween.Kill(step.transform);
            Rigidbody rb = step.GetComponent<Rigidbody>();
            if (rb == null) rb = step.AddComponent<Rigidbody>();
            rb.useGravity = true;
        }

        yield return new WaitForSeconds(respawnDelay);
        ResetStairs();
    }

    void ResetStairs()
    {
        for (int i = 0; i < steps.Count; i++)
        {
            GameObject step = steps[i];
            Rigidbody rb = step.GetComponent<Rigidbody>();
            // Destroy takes effect at the end of the frame, after which the tweens below move the
            // step without physics.
            if (rb != null) Destroy(rb);

            Vector3 shake = new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
            // The return starts only after the half-second shake; then the step eases back to the
            // start point and is hidden, ready for the next build.
            step.transform.DOShakePosition(0.5f, shake, 10, 90, false, true).OnComplete(() =>
            {
                step.transform.DOMove(startPoint.position, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    step.SetActive(false);
                });
            });
        }

        // Both flags are cleared at once, while the shake and return tweens still run for about a
        // second, so the key is live again before the steps are back.
        isBuilding = false;
        isReady = true;
    }
}
