/*
 * Builds an instant beam from one-unit pieces. A raycast on layer mask l measures the length, and
 * the pieces are placed under a spawned parent scaled to the width. A circle cast along the same
 * path then deals the damage at once.
 */
using UnityEngine;

public class PlayerLaser : MonoBehaviour
{
    [Space]
    [SerializeField] private float laserLength = 50f;
    [SerializeField] private GameObject laserStart;
    [SerializeField] private GameObject laserEnd;
    [SerializeField] private GameObject laserMiddle;

    [SerializeField] private GameObject laserParent;

    [SerializeField] private LayerMask l;

    RaycastHit2D hit;

    public void InitializeLaser(float pDamage, float pWidth, Transform origin)
    {
        hit = Physics2D.Raycast(origin.position, origin.right, laserLength, l);

        float dist = 0;
        Debug.Log(hit);

        if (hit.collider != null)
        {
            dist = Vector2.Distance(origin.position, hit.point);
            // Rounded up to whole units, since each piece spans one unit.
            dist = Mathf.CeilToInt(dist);
        }
        else
        {
            dist = laserLength;
        }

        GameObject lParent = Instantiate(laserParent, origin.position, Quaternion.identity);
        lParent.transform.right = origin.right;
        lParent.transform.localScale = new Vector3(1, pWidth, 1);
        lParent.GetComponent<LaserLifeCycle>().damage = pDamage;

        Instantiate(laserStart, lParent.transform);

        // For a dist of 5, the start sits at 0, the middles at 1 to 3 and the end at 4.
        for (int i = 1; i < (int) dist - 1; i++)
        {
            GameObject spawnedObj = Instantiate(laserMiddle, lParent.transform);
            spawnedObj.transform.localPosition = new Vector3(i, 0);
        }

        GameObject spawnedEnd = Instantiate(laserEnd, lParent.transform);
        spawnedEnd.transform.localPosition = new Vector3((int) dist - 1, 0);

        // do damage

        RaycastHit2D[] hits = Physics2D.CircleCastAll(origin.position, pWidth / 2, origin.right, dist);

        // The circle cast uses no layer mask, so any IDamagable on the path is hit except
        // Player-tagged colliders.
        foreach (var hit in hits)
        {
            if (hit.collider.gameObject.GetComponent<IDamagable>() != null)
            {
                if (hit.collider.CompareTag("Player")) continue;
                hit.collider.gameObject.GetComponent<IDamagable>().TakeDamage(pDamage);
            }
        }
    }
}
