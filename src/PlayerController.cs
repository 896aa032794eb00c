/*
 * Reads raw axis input each frame, drives the Rigidbody2D's velocity and feeds the animator's
 * vertical speed and moving flag.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    Vector2 playerInput = Vector2.zero;
    [SerializeField] private float moveSpeed;

    private Rigidbody2D rb;
    [SerializeField] private Animator animator;


    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        playerInput.x = Input.GetAxisRaw("Horizontal");
        playerInput.y = Input.GetAxisRaw("Vertical");

        animator.SetFloat("y-Speed", playerInput.y);
        // Normalizing keeps diagonal movement at moveSpeed rather than about 1.41 times it.
        rb.linearVelocity = playerInput.normalized * moveSpeed;

        if (rb.linearVelocity.magnitude != 0)
        {
            animator.SetBool("Moving", true);
        }
        else animator.SetBool("Moving", false);

    }
}
