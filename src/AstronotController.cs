/*
 * Each frame, moves the object across the world XZ plane from the input axes and sets the Animator
 * bools isRun (F held while moving) and isWalking; it needs an Animator on the same object.
 */
using UnityEngine;

public class AstronotController : MonoBehaviour
{
    public float speed = 3.0f;
    public float rotationSpeed = 360f;
    Animator animator;
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        float hInput = Input.GetAxis("Horizontal");
        float vInput = Input.GetAxis("Vertical");

        // Değişkenler
        Vector3 moveVector = new Vector3(hInput, 0, vInput);

        if (moveVector != Vector3.zero) // Tuşa basmazsak Idle animasyonu!
        {
            // Space.World ignores the object's rotation; with both axes at 1 the vector length is
            // about 1.41, so at speed 3 it moves about 4.2 units per second.
            transform.Translate(moveVector * speed * Time.deltaTime, Space.World);
            if (Input.GetKey(KeyCode.F))
            {
                animator.SetBool("isRun", true);
            }
            else
            {
                animator.SetBool("isRun", false);
                animator.SetBool("isWalking", true); // Tuşa aktif olarak basıyorsak Walk animasyonu!
            }
        }
        else
        {
            animator.SetBool("isWalking", false);
            animator.SetBool("isRun", false);
        }
    }
}
