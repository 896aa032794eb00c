/*
 * Switches the active room when the player walks through a trigger. Entering hands this room's
 * Cinemachine camera to GameManager, wakes the room's enemies and, while any enemies are listed,
 * closes the blockers' animators. Leaving sends the enemies back to sleep. Each physics step drops
 * destroyed enemies from the list and reopens the blockers once it is empty.
 */
using System.Collections.Generic;
using Unity.Cinemachine;
using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    [SerializeField] private CinemachineCamera cam;
    [SerializeField] private List<GameObject> roomEnemies = new List<GameObject>();
    [SerializeField] private List<GameObject> roomBlocker = new List<GameObject>();

    private Transform cameraTarget;

    private bool enemiesActive;

    void Awake()
    {
        cam.gameObject.SetActive(false);
        cam.enabled = true;

        cameraTarget = GameManager.Instance.player.GetComponent<camTarget>().CamTarget;
        cam.Target.TrackingTarget = cameraTarget;

        cam.Lens.OrthographicSize = 3.5f;
    }

    private void ToggleEnemies()
    {
        // The flag starts false, so the first entry activates the enemies and the following exit
        // deactivates them again. Entry and exit must stay paired, or the active and inactive
        // states invert.
        enemiesActive = !enemiesActive;

        for (var i = 0; i < roomEnemies.Count; i++)
        {
            roomEnemies[i]?.SetActive(enemiesActive);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Debug.Log("Entered camera collider");
            GameManager.Instance.UpdateCameraRoom(cam);
            
            ToggleEnemies();

            if (roomEnemies.Count > 0)
            {
                for (var i = 0; i < roomBlocker.Count; i++)
                {
                    roomBlocker[i].GetComponent<Animator>().SetBool("Closed", true);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < roomEnemies.Count; i++)
        {
            if (roomEnemies[i] == null)
                roomEnemies.RemoveAt(i);
        }

        // This runs on every physics step, so the blockers are told to open on each step after the
        // last enemy is gone, not just once.
        if (roomEnemies.Count <= 0)
        {
            for (var i = 0; i < roomBlocker.Count; i++)
            {
                roomBlocker[i].GetComponent<Animator>().SetBool("Closed", false);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            ToggleEnemies();
        }
    }
}
