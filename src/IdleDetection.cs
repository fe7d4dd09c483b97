/*
 * Turns sampled rotation of rotationTarget into two public flags. userDetected needs movement
 * sustained for detectionDuration, and systemIdle needs no movement for idleTimeout. Each
 * checkInterval, CheckForRotationChange compares the current sample with the previous one. Update
 * counts time since the last movement and forces the idle state.
 */
using UnityEngine;

public class IdleDetection : MonoBehaviour
{
    [Header("Rotation Tracking")]
    [Tooltip("The transform whose rotation will be monitored.")]
    public Transform rotationTarget;

    [Tooltip("Minimum rotation change (in degrees) to detect user movement.")]
    public float rotationThreshold = 2f;

    [Tooltip("How often (seconds) to check for rotation changes.")]
    public float checkInterval = 0.5f;

    [Tooltip("If no user detected for this many seconds, system is idle.")]
    public float idleTimeout = 5f;

    [Tooltip("How long movement must persist before userDetected becomes true.")]
    public float detectionDuration = 1f;

    [Header("Debug Info")]
    public bool userDetected = false;
    public bool systemIdle = false;
    public float timeSinceLastMovement = 0f;
    public float timeOfContinuousMovement = 0f;
    public Vector3 lastRotation;

    private float checkTimer;

    void Start()
    {
        // Without an assigned target, the object's own rotation is watched.
        if (rotationTarget == null)
            rotationTarget = transform;

        lastRotation = rotationTarget.localEulerAngles;
    }

    void Update()
    {
        checkTimer += Time.deltaTime;
        // Grows every frame and is zeroed only when a sample finds enough movement.
        timeSinceLastMovement += Time.deltaTime;

        // Check rotation periodically
        if (checkTimer >= checkInterval)
        {
            checkTimer = 0f;
            CheckForRotationChange();
        }

        // Idle if no movement for timeout
        if (timeSinceLastMovement >= idleTimeout)
        {
            systemIdle = true;
            userDetected = false;
            timeOfContinuousMovement = 0f;
        }
    }

    /// <summary>
    /// Quaternion.Angle gives the total turn between samples whatever the axis, so Euler wrap at
    /// 360 does not count as movement. With the defaults (2°, 0.5 s, 1 s), two consecutive samples
    /// of 2° or more give 0.5 and then 1.0, which sets userDetected; a single still sample clears
    /// it.
    /// </summary>
    private void CheckForRotationChange()
    {
        Vector3 currentRotation = rotationTarget.localEulerAngles;
        float angleDiff = Quaternion.Angle(Quaternion.Euler(lastRotation), Quaternion.Euler(currentRotation));

        if (angleDiff >= rotationThreshold)
        {
            // Adds the nominal interval, not the real elapsed time, because Update zeroes
            // checkTimer and drops any overshoot.
            timeOfContinuousMovement += checkInterval;
            timeSinceLastMovement = 0f;
            systemIdle = false;

            if (timeOfContinuousMovement >= detectionDuration)
            {
                userDetected = true;
            }
        }
        else
        {
            // Reset continuous movement if no rotation change
            timeOfContinuousMovement = 0f;
            userDetected = false;
        }

        lastRotation = currentRotation;
    }
}
