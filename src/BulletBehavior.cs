/*
 * Moves a 2D projectile and removes it on contact. InitializeBullet sets damage, scale, direction
 * and velocity, and RestartBullet reapplies that velocity. A damageable object with the target tag
 * takes the damage, and hitting the object named "Walls" spawns a particle effect first.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BulletBehavior : MonoBehaviour
{
    [SerializeField] private string targetTag;
    public float damage;
    [SerializeField] private float defaultSpeed;
    public float speed;
	private Vector2 savedDir;

    private Rigidbody2D rb;

    [SerializeField] LayerMask destructionLayers;
    [SerializeField] GameObject particleSys;
    
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void InitializeBullet(float pDamage, float travelSpeed, Vector2 dir)
    {
        damage = pDamage;
        speed = travelSpeed;
        transform.localScale = Vector3.one * travelSpeed;
        savedDir = dir;
        // Larger travelSpeed means a bigger but slower bullet: with defaultSpeed 10 and
        // travelSpeed 2, velocity magnitude is 5 and scale is 2.
        rb.linearVelocity = (dir.normalized / speed) * defaultSpeed;
    }
    
    public void RestartBullet()
    {
	    // Depends on savedDir and speed, so it needs InitializeBullet to have run first.
	    rb.linearVelocity = (savedDir.normalized / speed) * defaultSpeed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
	    if (collision.tag == targetTag && collision.gameObject.GetComponent<IDamagable>() != null)
	    {
		    collision.gameObject.GetComponent<IDamagable>().TakeDamage(damage);
		    Destroy(gameObject);
        }
	    
	    if (collision.gameObject.name == "Walls")
	    {
		    GameObject pSys = Instantiate(particleSys, transform.position, Quaternion.identity);
		    pSys.transform.localScale = Vector3.one;
		    // Points the effect's up axis opposite the bullet's local right axis.
		    pSys.transform.up = transform.right * (-1);
		    pSys.GetComponent<ParticleSystem>().Play();
		    Destroy(gameObject);
	    }
    }
}
