/*
 * Keeps the object's x axis aimed at the player taken from GameManager in Awake, with the same
 * vertical flip as ObjectRightToMouse.
 */
using UnityEngine;

public class ObjectRightToTarget : MonoBehaviour
{
    private Transform target;

    void Awake() => target = GameManager.Instance.player;

    void Update()
    {
        // Stops turning once the player's transform is gone.
        if (target == null)
            return;

        RotateToTarget(target.position);

        if (transform.rotation.z > 0.7f || transform.rotation.z < -0.7f)
        {
            transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    void RotateToTarget(Vector3 targetPos)
    {
        Vector2 dirToTarget = new Vector2(targetPos.x - transform.position.x, targetPos.y - transform.position.y);
        
        transform.right = dirToTarget;
    }
}
