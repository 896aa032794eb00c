/*
 * On start, makes the attached Image ignore hits on pixels whose alpha is below 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomButtons : MonoBehaviour
{
    private void Start()
    {
        //Adjustment for transparent areas
        GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
    }
}
