/*
 * Waits fuseTime seconds from Start, then damages every IDamagable within the radius times the x
 * scale and destroys itself. InitializeBomb sets the damage, scale and facing beforehand, and
 * damage stays 0 if it is never called.
 */
using UnityEngine;

public class BombBehavior : MonoBehaviour
{
    [SerializeField] private float fuseTime = 1f;
    [SerializeField] private float radius = 1.5f;
    private float damage;

    void Start() => Invoke(nameof(Explode), fuseTime);

    public void InitializeBomb(float pDamage, float pSize, Transform origin)
    {
        damage = pDamage;
        transform.localScale = Vector3.one * pSize;
        transform.right = origin.right;
    }

    /// <summary>
    /// Damages every damageable within the radius, scaled with the bomb, except the player.
    /// </summary>
    public void Explode()
    {
        // A cast over zero distance works as a plain overlap test.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, radius * transform.localScale.x, transform.right, 0);

        foreach (var hit in hits)
        {
            IDamagable dmg = hit.collider.gameObject.GetComponent<IDamagable>();

            if (dmg != null && !hit.collider.CompareTag("Player"))
                dmg.TakeDamage(damage);
        }

        Destroy(gameObject);
    }
}
