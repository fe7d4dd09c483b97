/*
 * Measures how far rotatingTarget has turned, per Euler axis, since a snapshot of its local
 * rotation. Tick retakes that snapshot every half second and Update compares against it, so any
 * axis above the threshold sets ProbablyInteracted.
 */
using UnityEngine;
using System.Collections;
using Unity.VisualScripting;

public class HasInteracted : MonoBehaviour
{
    [Header("Debug:")]
    public bool debugHasInteracted = false;

    [Header("Targets:")]
    public Transform rotationReferenceTransform;
    public Transform rotatingTarget;

    private Quaternion initialRelative;
    private bool tickActive = false;
    public float x, y, z;
    /// <summary>
    /// The default of 1 is replaced in Start by the Visual Scripting scene variable
    /// "interactionThreshold".
    /// </summary>
    private float interactionThreshold = 1f;

    public bool ProbablyInteracted { get; private set; }

    private void Start()
    {
        interactionThreshold = Variables.ActiveScene.Get<float>("interactionThreshold");
        StartCoroutine(Tick());
    }

    private void Update()
    {
        // Uses the x, y and z from the previous frame, because they are recomputed after this
        // line.
        ProbablyInteracted = x > interactionThreshold || y > interactionThreshold || z > interactionThreshold;
        // Takes the shortest difference per Euler axis, so a turn across 0° reads as small, for
        // example 359° against 1° gives 2.
        x = Mathf.Abs(Mathf.DeltaAngle(initialRelative.eulerAngles.x, rotatingTarget.localRotation.eulerAngles.x));
        y = Mathf.Abs(Mathf.DeltaAngle(initialRelative.eulerAngles.y, rotatingTarget.localRotation.eulerAngles.y));
        z = Mathf.Abs(Mathf.DeltaAngle(initialRelative.eulerAngles.z, rotatingTarget.localRotation.eulerAngles.z));
        debugHasInteracted = ProbablyInteracted;

    }

    private IEnumerator Tick()
    {
        tickActive = true;
        while (tickActive)
        {
            // Because of the periodic refresh, x, y and z measure only the turn within the current
            // half second and fall back toward 0 after each snapshot.
            initialRelative = rotatingTarget.localRotation;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
