/*
 * Holding the right mouse button punches every 0.8 seconds. Each punch shows the glove, plays
 * feedback and sets the animator flag. It then box-casts in front of punchCenter, damaging enemies
 * and opening chests it touches.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class PlayerPunch : MonoBehaviour
{
    [SerializeField] private float punchDamage;
    [SerializeField] private SpriteRenderer gloveRenderer;
    private Animator animator;
    private bool punching;

    [SerializeField] private Transform punchCenter;
    [SerializeField] private SlotMachine machine;

    [SerializeField] private MMF_Player feedback;

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }
    void Update()
    {
        if (Input.GetMouseButton(1) && !punching)
        {
            gloveRenderer.enabled = true;
            punching = true;
            feedback.PlayFeedbacks();

            animator.SetBool("Punching", true);

            Punch();

            // ResetPunch clears the flag and hides the glove, allowing the next punch.
            Invoke(nameof(ResetPunch), 0.8f);
        }
    }

    public void ResetPunch()
    {
        punching = false;
        animator.SetBool("Punching", false);

        gloveRenderer.enabled = false;
    }

    private void Punch()
    {
        // The box is 1 by 2, unrotated, and swept 0.2 units along punchCenter.right.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(punchCenter.position, new Vector2(1, 2), 0, punchCenter.right, .2f);

        foreach (var hit in hits)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                hit.collider.gameObject.GetComponent<IDamagable>().TakeDamage(punchDamage);
            }
            // Every Chest touched receives GetLoot with the SlotMachine set on this component,
            // once per cast hit.
            if (hit.collider.gameObject.GetComponent<Chest>() != null)
            {
                hit.collider.gameObject.GetComponent<Chest>().GetLoot(machine);
            }
        }
    }
}
