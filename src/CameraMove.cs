using UnityEngine;

/// <summary>
/// On the main camera. Follows the player forward only, holds still while a stage is active and
/// shows the victory wall after the last stage. The spawn points are children, so they move with
/// the view.
/// </summary>
public class CameraMove : MonoBehaviour
{
    public Transform posStart;
    public Transform posRespawn;
    public GameObject wallVictory;

    /// <summary>
    /// How far the camera moved in x this frame; the parallax background reads it.
    /// </summary>
    public float deltaMoveMainCamera { get; private set; }

    private Transform target;
    private Vector3 startPosition;
    private bool isFollow;
    private bool isStop;

    void Awake()
    {
        startPosition = transform.position;
        if (wallVictory) wallVictory.SetActive(false);
    }

    public void InitalMoveCamera(Transform newTarget)
    {
        BackToStart();
        target = newTarget;
        isFollow = true;
        isStop = false;
    }

    public void StopCamera()
    {
        isStop = true;
    }

    public void ResumeStopCamera()
    {
        isStop = false;
    }

    /// <summary>
    /// Stops following and puts the view back at its start, so the next game's spawn point stands
    /// at the start of the mission.
    /// </summary>
    public void DeactiveMoveCamera()
    {
        isFollow = false;
        BackToStart();
    }

    public void ActiveWallVictory()
    {
        wallVictory.SetActive(true);
    }

    void BackToStart()
    {
        transform.position = startPosition;
        if (wallVictory) wallVictory.SetActive(false);
    }

    void LateUpdate()
    {
        float lastX = transform.position.x;
        if (isFollow && !isStop && target && target.gameObject.activeSelf && target.position.x > lastX)
        {
            transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
        }
        deltaMoveMainCamera = transform.position.x - lastX;
    }
}
