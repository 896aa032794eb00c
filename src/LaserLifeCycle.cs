/*
 * Removes the laser object laserLifetime seconds after it starts; PlayerLaser writes damage when
 * spawning it.
 */
using System.Collections;
using UnityEngine;

public class LaserLifeCycle : MonoBehaviour
{
    [SerializeField] private float laserLifetime = 0.5f;
    public float damage;

    void Start() => StartCoroutine(LifeRoutine());

    IEnumerator LifeRoutine()
    {
        yield return new WaitForSeconds(laserLifetime);

        Destroy(this.gameObject);
    }
}
