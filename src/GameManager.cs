using Unity.Cinemachine;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public Transform player;

    private CinemachineCamera currentCam;

    void Awake() => Instance = this;

    /// <summary>
    /// Makes the entered room's camera the live one and switches the previous room's off.
    /// </summary>
    public void UpdateCameraRoom(CinemachineCamera cam)
    {
        if (currentCam != null && currentCam != cam)
            currentCam.gameObject.SetActive(false);

        currentCam = cam;
        cam.gameObject.SetActive(true);
    }
}
