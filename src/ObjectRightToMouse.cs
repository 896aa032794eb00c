/*
 * Each frame turns the object's x axis toward the mouse in world space and flips it vertically
 * when aiming into the left half.
 */
using UnityEngine;

public class ObjectRightToMouse : MonoBehaviour
{
    void Update()
    {
        RotateToMouse();

        // rotation.z is the quaternion component sin(angle / 2), so past 0.7 the angle exceeds
        // about 89 degrees.
        if (transform.rotation.z > 0.7f || transform.rotation.z < -0.7f)
        {
            transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    void RotateToMouse()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector2 dirFromPlayerToMouse = new Vector2(mousePosition.x - transform.position.x, mousePosition.y - transform.position.y);

        transform.right = dirFromPlayerToMouse;
    }
}
