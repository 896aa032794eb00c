/*
 * A short-lived melee hitbox: Gun sets its damage, size and facing, and any IDamagable entering
 * its trigger takes that damage until it removes itself.
 */
using UnityEngine;

public class SlashBehavior : MonoBehaviour
{
    [SerializeField] private float uptime = 0.1f;
    private float damage;

    /// <summary>
    /// The lifetime is timed from Start, so uptime counts from the first frame after spawning.
    /// </summary>
    void Start() => Invoke(nameof(KillSelf), uptime);

    public void InitializeSlash(float pDamage, float pSize, Transform origin)
    {
        damage = pDamage;
        transform.localScale = Vector3.one * pSize;
        transform.right = origin.right;
    }

    public void KillSelf()
    {
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        IDamagable dmg = collision.gameObject.GetComponent<IDamagable>();

        if (dmg != null)
        {
            if (collision.CompareTag("Player")) return;

            dmg.TakeDamage(damage);
        }
    }
}
