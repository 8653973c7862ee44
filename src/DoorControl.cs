/*
 * Swings a door between two world yaw angles. While a Player-tagged collider is inside its
 * trigger, it opens within openDistance of the assigned controller object and closes beyond that
 * distance; it also closes on trigger exit. Update only picks the target rotation, and FixedUpdate
 * eases the actual rotation toward it.
 */
using UnityEngine;

public class DoorControl : MonoBehaviour
{
    public float openAngle = 90f;
    public float closeAngle;
    public float turnSpeed = 2f;
    public float openDistance = 2f;
    public bool isOpen = false;

    private Quaternion targetRotation;
    private Quaternion initialRotation;

    private bool isPlayerNear = false;

    public GameObject ch40ControllerObject; 

    private void Start()
    {
        initialRotation = transform.rotation;
        targetRotation = initialRotation;
    }

    private void Update()
    {
        if (ch40ControllerObject != null)
        {
            Ch40Controller ch40Controller = ch40ControllerObject.GetComponent<Ch40Controller>();

            if (ch40Controller != null && isPlayerNear)
            {
                float distance = Vector3.Distance(transform.position, ch40Controller.transform.position);

                if (distance > openDistance && isOpen)
                {
                    CloseDoor();
                }
                else if (distance <= openDistance && !isOpen)
                {
                    OpenDoor();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Each physics step covers turnSpeed * fixedDeltaTime of the remaining angle; with 2 and a
        // 0.02 step that is 4% per step.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSpeed * Time.fixedDeltaTime);
    }

    private void SetDoorState(bool open)
    {
        // Targets are absolute world rotations around Y only, so the door's starting rotation is
        // not added; initialRotation serves only as the first target.
        targetRotation = open ? Quaternion.Euler(0, openAngle, 0) : Quaternion.Euler(0, closeAngle, 0);
    }

    public void OpenDoor()
    {
        isOpen = true;
        SetDoorState(true);
        Debug.Log("Door opened.");
    }

    public void CloseDoor()
    {
        isOpen = false;
        SetDoorState(false);
        Debug.Log("Door closed.");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerNear = false;
            if (isOpen)
            {
                CloseDoor();
            }
        }
    }
}
