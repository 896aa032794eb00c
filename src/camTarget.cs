using UnityEngine;

/// <summary>
/// Names the transform that the room cameras track.
/// </summary>
public class camTarget : MonoBehaviour
{
    [SerializeField] private Transform target;

    public Transform CamTarget => target;
}
