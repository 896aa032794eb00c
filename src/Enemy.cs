using UnityEngine;

/// <summary>
/// While active, fires a bullet from its aim child every shootDelay seconds; destroyed when its
/// health runs out.
/// </summary>
public class Enemy : MonoBehaviour, IDamagable
{
    [SerializeField] private float health = 2;
    [SerializeField] private float shootDelay = 2f;
    [SerializeField] private float bulletDamage = 1;
    [SerializeField] private float bulletSpeed = 1;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField, Tooltip("the child that turns to the player")] private Transform aim;

    private float shootTimer;

    private void Update()
    {
        shootTimer += Time.deltaTime;

        if (shootTimer >= shootDelay)
        {
            shootTimer = 0;

            GameObject bullet = Instantiate(bulletPrefab, aim.position, Quaternion.identity);
            bullet.GetComponent<BulletBehavior>().InitializeBullet(bulletDamage, bulletSpeed, aim.right);
        }
    }

    public void TakeDamage(float pDamage)
    {
        health -= pDamage;

        if (health <= 0)
            Destroy(gameObject);
    }
}
