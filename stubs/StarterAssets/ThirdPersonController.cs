// Stand-in for the third-person character controller package (StarterAssets): plain movement written from its callers.
using UnityEngine;

namespace StarterAssets
{
    // On the hero with a CharacterController (and an Animator): WASD walks relative to the main camera's yaw,
    // LeftShift sprints, Space jumps when grounded, gravity pulls down.
    public class ThirdPersonController : MonoBehaviour
    {
        public float MoveSpeed = 2f;
        public float SprintSpeed = 5.335f;
        public float JumpHeight = 1.2f;
        public float Gravity = -15f;
        public float FallTimeout = 0.15f;
        public bool Grounded = true;

        private CharacterController controller;
        private Animator animator;
        private float verticalVelocity, fallTimer;
        private bool canMove = true, crouchEnabled;

        public bool IsGrounded() => Grounded;
        public void StopMovement() => canMove = false;
        public void ResumeMovement() => canMove = true;
        public void EnableCrouchAbility() => crouchEnabled = true;

        private void Update()
        {
            if (controller == null) controller = GetComponent<CharacterController>();
            if (animator == null) animator = GetComponent<Animator>();
            if (controller == null) return;
            float dt = Time.deltaTime;

            Vector2 input = canMove ? new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) : Vector2.zero;
            if (input.sqrMagnitude > 1f) input = input / input.magnitude;
            float amount = input.magnitude;
            float speed = amount > 0.01f ? (Input.GetKey(KeyCode.LeftShift) ? SprintSpeed : MoveSpeed) * amount : 0f;
            Vector3 horizontal = Vector3.zero;
            if (speed > 0f)
            {
                Camera cam = Camera.main;
                // The body snaps to the input heading and reaches full speed at once, while the
                // StarterAssets controller smooths the turn and ramps the speed instead.
                float yaw = Mathf.Atan2(input.x, input.y) * Mathf.Rad2Deg + (cam != null ? cam.transform.eulerAngles.y : 0f);
                transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                horizontal = transform.rotation * Vector3.forward * speed;
            }

            if (Grounded)
            {
                fallTimer = FallTimeout;
                SetBool("Jump", false);
                SetBool("FreeFall", false);
                if (verticalVelocity < 0f) verticalVelocity = -2f;
                if (canMove && Input.GetKeyDown(KeyCode.Space))
                {
                    verticalVelocity = Mathf.Sqrt(JumpHeight * -2f * Gravity);
                    SetBool("Jump", true);
                }
            }
            else if (fallTimer >= 0f) fallTimer -= dt;
            else SetBool("FreeFall", true);
            if (verticalVelocity > -53f) verticalVelocity += Gravity * dt;

            float yBefore = transform.position.y;
            controller.Move(horizontal * dt + Vector3.up * (verticalVelocity * dt));
            // A ceiling stops the rise.
            if (verticalVelocity > 0f && controller.enabled && transform.position.y - yBefore < verticalVelocity * dt * 0.5f) verticalVelocity = 0f;
            // Grounded is read from CharacterController.isGrounded after the move, while
            // StarterAssets checks a sphere at the feet against its ground layers.
            Grounded = controller.isGrounded;

            if (animator != null)
            {
                animator.SetFloat("Speed", speed);
                animator.SetFloat("MotionSpeed", amount > 0.01f ? amount : 1f);
                animator.SetBool("Grounded", Grounded);
                if (crouchEnabled) animator.SetBool("Crouch", Input.GetKey(KeyCode.LeftControl));
            }
        }

        private void SetBool(string name, bool value)
        {
            if (animator != null) animator.SetBool(name, value);
        }
    }
}
