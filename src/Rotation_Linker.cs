using UnityEngine;
using System.Collections;

/// <summary>
/// Makes this object follow the target's rotation smoothly and can return it to the rotation
/// captured at startup, hold there, and then resume following.
/// </summary>
public class Rotation_Linker : MonoBehaviour
{
    [Header("Target to track")]
    public Transform target;

    [Header("Lerp Speeds")]
    public float trackingLerpSpeed = 2f; // smooth follow rate
    public float resetLerpSpeed = 3f;    // smooth return speed

    [Header("Timing")]
    public float captureDelay = 2f;      // delay before capturing starting rotation
    public float restHoldTime = 2f;      // how long to stay at rest after reaching it

    [Header("Rest Control")]
    public bool goToRest = false;        // toggle this to start rest sequence
    public bool isAtRest = false;        // true while in rest state

    [HideInInspector] public bool isResetting = false;
    /// <summary>
    /// True at startup and after reaching rest; false only while moving to rest.
    /// </summary>
    public bool IsReset { get; private set; } = true;
    private Quaternion startingRotation = Quaternion.identity;
    private bool hasCaptured = false;

    void Start()
    {
        StartCoroutine(CaptureStartRotation());
    }

    void Update()
    {
        // --- Smooth direct tracking ---
        if (hasCaptured && target != null && !isResetting)
        {
            // Lerp by deltaTime × speed gives exponential smoothing: at 2/s and 60 fps each frame
            // closes about 3% of the remaining gap, so it never quite matches the target.
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                target.rotation,
                Time.deltaTime * trackingLerpSpeed
            );
        }

        // --- Go to Rest sequence ---
        if (goToRest && !isResetting)
        {
            StartCoroutine(RestSequence(restHoldTime));
            goToRest = false; // reset trigger
        }
    }

    private IEnumerator CaptureStartRotation()
    {
        yield return new WaitForSeconds(captureDelay);

        // With no target the start rotation is never captured, so following never begins and a
        // rest goes to the default identity rotation.
        if (target != null)
        {
            startingRotation = target.rotation;
            hasCaptured = true;
            Debug.Log($"[Rotation_Linker] Captured starting rotation.");
        }
    }

    /// <summary>
    /// While isResetting is true, following is paused and ResetAndHold requests are dropped.
    /// </summary>
    public IEnumerator RestSequence(float holdTime)
    {
        isResetting = true;
        IsReset = false;              // 🔹 mark as not reset

        // Smoothly lerp to starting rotation
        yield return LerpToRotation(startingRotation);

        // Reached rest position
        isAtRest = true;
        IsReset = true;               // 🔹 now it's reset

        // Hold at rest if a time was provided
        if (holdTime > 0f)
            yield return new WaitForSeconds(holdTime);

        // Return to tracking
        isAtRest = false;
        isResetting = false;
    }

    private IEnumerator LerpToRotation(Quaternion targetRot)
    {
        Quaternion startRot = transform.rotation;
        float t = 0f;

        // t rises by speed × deltaTime, so at resetLerpSpeed 3 the move takes about 1/3 s whatever
        // the frame rate.
        while (t < 1f)
        {
            t += Time.deltaTime * resetLerpSpeed;
            transform.rotation = Quaternion.Lerp(startRot, targetRot, t);
            yield return null;
        }

        // Lands exactly on the rest rotation, since t usually passes 1 between frames.
        transform.rotation = targetRot;
    }

    public void ResetAndHold(float holdTime)
    {
        if (!isResetting)
        {
            StartCoroutine(RestSequence(holdTime));
        }
    }
}
