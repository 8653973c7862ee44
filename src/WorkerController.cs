/*
 * Lets the player select a worker with a left click and send it with a right click to a ground
 * point. Each frame it walks the worker toward that point and keeps it on the ground below. Update
 * drives everything, but only while a WorkerHammer exists and is not building. Selection changes
 * are found by comparing with lastSelectedState, so the panels switch once per change. Selecting
 * turns firing off; arriving or being deselected turns it back on. TryProjectToTerrain and
 * StickToGround use the same three-tier ground lookup over a shared hit buffer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WorkerController : MonoBehaviour
{
    public Camera mainCamera;

    private bool isMoving = false;
    private Vector3 targetPosition;
    private Animator animator;
    private GunFireScript gunFireScript;
    private WorkerHammer workerHammer;

    private const string TERRAIN_LAYER = "Default";

    private AudioSource audioSource;
    public AudioClip selectSound;
    public GameObject workerPanelPrefab;
    public GameObject skillPanel;
    public AudioClip invalidMoveSound;

    /// <summary>
    /// Set only by SelectWorker; MoveWorker acts on right clicks only while this is true.
    /// </summary>
    public bool IsSelected { get; private set; } = false;

    private static readonly int HashIsWalkWorker = Animator.StringToHash("isWalkWorker");

    /// <summary>
    /// These static buffers are shared by every worker, and each call fills and reads them before
    /// returning, so no results carry over. RaycastNonAlloc stores at most eight hits and drops any
    /// further ones along the ray.
    /// </summary>
    private static readonly RaycastHit[] screenHits = new RaycastHit[8];
    private static readonly RaycastHit[] downHits = new RaycastHit[8];

    private int terrainLayerIndex;
    private int terrainLayerMask;

    /// <summary>
    /// Selection state from the previous frame; Update compares against it so the panels change
    /// only on the frame the selection flips.
    /// </summary>
    private bool lastSelectedState = false;

    private void Start()
    {
        animator = GetComponent<Animator>();
        gunFireScript = GetComponent<GunFireScript>();
        workerHammer = GetComponent<WorkerHammer>();
        audioSource = GetComponent<AudioSource>();

        if (audioSource != null && selectSound != null)
        {
            // Preloading the select clip lets PlaySelectSound call Play without arguments.
            // InvalidMoveFeedback uses PlayOneShot, so it never replaces this clip.
            audioSource.clip = selectSound;
        }

        // If no layer has this name, NameToLayer returns -1, so no hit ever matches the layer tier
        // of the ground lookups.
        terrainLayerIndex = LayerMask.NameToLayer(TERRAIN_LAYER);
        terrainLayerMask = 1 << terrainLayerIndex;

        // The worker panel stays hidden until this worker is first selected.
        DeactivateWorkerPanel();
    }

    private void Update()
    {
        // Without a WorkerHammer component, or while it is building, input is ignored and any walk
        // in progress pauses.
        if (workerHammer != null && !workerHammer.IsBuilding)
        {
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                SelectWorker();
            }

            if (IsSelected && Input.GetMouseButtonDown(1))
            {
                MoveWorker();
            }

            if (isMoving)
            {
                MoveToTargetPosition();
            }

            if (IsSelected != lastSelectedState)
            {
                // This is recorded before the pointer check below. A deactivation skipped because
                // the pointer is over UI is not retried until the selection flips again.
                lastSelectedState = IsSelected;

                if (IsSelected)
                {
                    // Selecting hides the skill panel so that only the worker panel is shown.
                    if (skillPanel != null && skillPanel.activeSelf)
                    {
                        skillPanel.SetActive(false);
                    }

                    ActivateWorkerPanel();
                }
                else if (!EventSystem.current.IsPointerOverGameObject())
                {
                    DeactivateWorkerPanel();
                }
            }
        }
    }

    private void PlaySelectSound()
    {
        if (audioSource != null && selectSound != null)
        {
            audioSource.Play();
        }
    }

    private void ActivateWorkerPanel()
    {
        if (workerPanelPrefab != null && !workerPanelPrefab.activeSelf)
        {
            workerPanelPrefab.SetActive(true);
        }
    }

    private void DeactivateWorkerPanel()
    {
        if (workerPanelPrefab != null && workerPanelPrefab.activeSelf)
        {
            workerPanelPrefab.SetActive(false);
        }
    }

    private void SelectWorker()
    {
        // Casts up to 1000 units from the camera through the cursor. This worker counts as clicked
        // if any of the first eight hits is its collider, even when other objects are in front.
        int hitCount = Physics.RaycastNonAlloc(mainCamera.ScreenPointToRay(Input.mousePosition), screenHits, 1000f);
        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = screenHits[i];
            if (hit.collider != null && hit.collider.gameObject == gameObject)
            {
                IsSelected = true;
                // While selected, the worker's walk animation is frozen and firing is disabled.
                animator.SetBool(HashIsWalkWorker, false);
                SetFireAbility(false);
                PlaySelectSound();
                return;
            }
        }

        // Every left-click off the UI that misses this worker deselects it.
        IsSelected = false;
        SetFireAbility(true);
    }

    private void MoveWorker()
    {
        int hitCount = Physics.RaycastNonAlloc(mainCamera.ScreenPointToRay(Input.mousePosition), screenHits, 1000f);
        // A right click where the ray hits nothing does nothing, and plays no invalid-move sound.
        if (hitCount == 0)
        {
            return;
        }

        // Right-clicking the worker itself is rejected as a move target.
        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = screenHits[i];
            if (hit.collider != null && hit.collider.gameObject == gameObject)
            {
                InvalidMoveFeedback();
                return;
            }
        }

        // RaycastNonAlloc does not sort its results, so the nearest hit is found by comparing
        // distances. For example, hits at distances 40, 12 and 25 give the one at 12.
        RaycastHit closest = screenHits[0];
        for (int i = 1; i < hitCount; i++)
        {
            if (screenHits[i].distance < closest.distance) closest = screenHits[i];
        }

        Vector3 worldPoint = closest.point;
        // The target keeps the clicked x and z but takes its height from the ground under that
        // point.
        if (TryProjectToTerrain(worldPoint, out Vector3 grounded))
        {
            targetPosition = grounded;
            isMoving = true;
            animator.SetBool(HashIsWalkWorker, true);
        }
        else
        {
            InvalidMoveFeedback();
        }
    }

    /// <summary>
    /// Try to resolve a world-space point down onto valid walkable ground.
    /// TerrainCollider hits are preferred first, then a Terrain-tagged collider,
    /// then the lowest hit on the Default terrain layer.
    /// </summary>
    private bool TryProjectToTerrain(Vector3 worldPoint, out Vector3 grounded)
    {
        grounded = worldPoint;
        // Starting 50 units above the point and casting 100 down searches from 50 above to 50
        // below it.
        Vector3 start = worldPoint + Vector3.up * 50f;
        int hitCount = Physics.RaycastNonAlloc(new Ray(start, Vector3.down), downHits, 100f);
        if (hitCount == 0)
        {
            return false;
        }

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            if (hit.collider == null) continue;
            if (hit.collider is TerrainCollider)
            {
                grounded = new Vector3(worldPoint.x, hit.point.y, worldPoint.z);
                return true;
            }
        }

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            if (hit.collider == null) continue;
            if (hit.collider.gameObject.CompareTag("Terrain"))
            {
                grounded = new Vector3(worldPoint.x, hit.point.y, worldPoint.z);
                return true;
            }
        }

        // Last tier: among hits on the layer named by TERRAIN_LAYER, take the lowest. For example,
        // hits at y 12 and y 3 give a grounded y of 3, keeping the original x and z.
        bool found = false;
        float bestY = float.PositiveInfinity;
        Vector3 bestPoint = worldPoint;

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            if (hit.collider == null) continue;
            if (hit.collider.gameObject.layer != terrainLayerIndex) continue;
            if (hit.point.y < bestY)
            {
                bestY = hit.point.y;
                bestPoint = hit.point;
                found = true;
            }
        }

        if (found)
        {
            grounded = new Vector3(worldPoint.x, bestPoint.y, worldPoint.z);
            return true;
        }

        // This also returns false when there are hits but none is a TerrainCollider, tagged
        // Terrain, or on that layer; MoveWorker then gives invalid-move feedback.
        return false;
    }

    private void InvalidMoveFeedback()
    {
        animator.SetBool(HashIsWalkWorker, false);
        if (audioSource != null && invalidMoveSound != null)
        {
            audioSource.PlayOneShot(invalidMoveSound);
        }
    }

    private void MoveToTargetPosition()
    {
        Vector3 direction = targetPosition - transform.position;
        // A squared distance under 0.01 means within 0.1 units. Arrival stops the walk and its
        // animation, turns firing back on and snaps the worker to the ground.
        if (direction.sqrMagnitude < 0.01f)
        {
            isMoving = false;
            animator.SetBool(HashIsWalkWorker, false);
            SetFireAbility(true);
            StickToGround();
            return;
        }

        Vector3 moveDir = direction.normalized;
        // Moves 3 units per second at any frame rate; at 60 fps that is about 0.05 units per
        // frame.
        transform.position += moveDir * Time.deltaTime * 3f;

        Quaternion targetRotation = Quaternion.LookRotation(moveDir, Vector3.up);
        // A Lerp factor of deltaTime times 5 closes part of the remaining angle each frame, so the
        // turn eases in rather than snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 5f);

        StickToGround();
    }

    private void StickToGround()
    {
        Vector3 feetPos = transform.position;
        // Casting from 10 units above with a length of 25 finds ground from 10 above to 15 below
        // the current position.
        Vector3 start = feetPos + Vector3.up * 10f;

        int hitCount = Physics.RaycastNonAlloc(new Ray(start, Vector3.down), downHits, 25f);
        if (hitCount == 0)
        {
            return;
        }

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            // An is-test on a null collider is false, so this loop needs no separate null check.
            if (hit.collider is TerrainCollider)
            {
                transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                return;
            }
        }

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            if (hit.collider != null && hit.collider.gameObject.CompareTag("Terrain"))
            {
                transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                return;
            }
        }

        bool found = false;
        float bestY = float.PositiveInfinity;
        Vector3 bestPoint = transform.position;

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = downHits[i];
            if (hit.collider == null) continue;
            if (hit.collider.gameObject.layer != terrainLayerIndex) continue;
            if (hit.point.y < bestY)
            {
                bestY = hit.point.y;
                bestPoint = hit.point;
                found = true;
            }
        }

        if (found)
        {
            // With no matching hit, the height stays unchanged.
            transform.position = new Vector3(transform.position.x, bestPoint.y, transform.position.z);
        }
    }

    private void SetFireAbility(bool canFire)
    {
        if (gunFireScript != null)
        {
            // The flag goes to GunFireScript's AtesEdebilir. Without that component, the call does
            // nothing.
            gunFireScript.AtesEdebilir = canFire;
        }
    }
}
