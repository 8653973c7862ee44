/*
 * Shows a canvas while this object is the one last clicked, and lets a UI button remove the
 * object. Update shows or hides the canvas on each left click off the UI, depending on whether the
 * ray hits this object. OnMouseDown also toggles it. DeleteObject plays a sound at the object's
 * position, then destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WallScript : MonoBehaviour
{
    public GameObject canvasWallObject;

    private Canvas canvasOlric;
    private bool canvasActive = false;

    public AudioClip deleteButtonSound;

    private void Start()
    {
        if (canvasWallObject != null)
        {
            canvasOlric = canvasWallObject.GetComponent<Canvas>();
            // The canvas starts hidden until this object is clicked.
            canvasOlric.enabled = false;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // Physics.Raycast reports only the nearest hit, so clicking another collider
                    // in front of this object hides the canvas.
                    canvasActive = hit.collider.gameObject == gameObject;
                }
                else
                {
                    canvasActive = false;
                }

                if (canvasOlric != null)
                {
                    canvasOlric.enabled = canvasActive;
                }
            }
        }
    }

    private void OnMouseDown()
    {
        if (canvasOlric != null)
        {
            canvasActive = !canvasActive;
            canvasOlric.enabled = canvasActive;
        }
    }

    public void DeleteObject()
    {
        if (deleteButtonSound != null)
        {
            // PlayClipAtPoint plays from a temporary audio object, so the sound keeps playing
            // after Destroy removes this object.
            AudioSource.PlayClipAtPoint(deleteButtonSound, transform.position);
        }

        Destroy(gameObject);
        Debug.Log("biz zaten yokuz efendimiz");
    }
}
