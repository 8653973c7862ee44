using UnityEngine;

public class MouseTracker : MonoBehaviour
{
    

    void Update()
    {
        Vector3 mousePosition = Input.mousePosition; // Mouse pozisyonunun valisini alr
        RaycastHit hit;


        // Mouse pozisyonunun rayini aryor
        if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit, Mathf.Infinity))
        {
            // Mouse bir collidera deydiyse
            if (hit.collider != null)
            {
                // The object follows the cursor's hit point each frame. When the ray misses, it
                // stays at its last position.
                transform.position = hit.point;
            }
        }
    }
}
