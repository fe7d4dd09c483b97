/*
 * Advances a set of world-tracked hotspots in response to the user flag from IdleDetection, either
 * one at a time in list order (guide mode) or by free choice among all hotspots (explore mode).
 * Update runs user detection and the second-reset countdown every frame, then only the handler for
 * the current mode. A selection calls Rotation_Linker.ResetAndHold, waits until the shoe reports
 * IsReset, and then fires the hotspot's UI and mesh animator triggers. A second ResetAndHold
 * follows after shoeExplodeTime. cooldownTimer is shared: a new detection and an explore trigger
 * each zero it and each require coolDownTime to have elapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a hotspot with its two animator trigger names; triggeredAlready stops explore mode from
/// firing the same entry again until its sequence clears the flag.
/// </summary>
[System.Serializable]
public class HotspotTrigger
{
    public UITrackWorldObject hotspot;
    public string uiTriggerName;      // Animator trigger for UI
    public string meshTriggerName;    // Animator trigger for Mesh
    [HideInInspector] public bool triggeredAlready;
}

public class GameDirector : MonoBehaviour
{
    [Header("Mode Settings")]
    public bool guideMode = true;
    /// <summary>
    /// Set after the last guide hotspot so HandleGuideMode does nothing; cleared once the next user
    /// has arrived.
    /// </summary>
    public bool ended = false;
    /// <summary>
    /// Both mode handlers return early until this is true; Start sets it in explore mode, otherwise
    /// it comes through SetReadyForUser.
    /// </summary>
    public bool IsReadyForUser = false;

    [Header("User Detection")]
    public IdleDetection idleDetection;
    public Animator UIAnimation;      // UI-specific Animator
    public Animator MeshAnimation;    // Mesh-specific Animator
    /// <summary>
    /// Used as a bool parameter on UIAnimation through SetBool, not through SetTrigger.
    /// </summary>
    public string userDetectedTrigger = "UserDetected";

    [Header("Hotspot Settings")]
    public List<HotspotTrigger> hotspots = new List<HotspotTrigger>();
    public float coolDownTime = 2f;
    public float delayStart = 2f;
    public float timeBetweenUsers = 5f;

    [Header("Rotation Control")]
    public Rotation_Linker shoeRotation;
    public float shoeHoldTime = 2f;
    public float shoeExplodeTime = 3f;

    private int guideIndex = 0;
    private bool waitingForSelection = false;
    /// <summary>
    /// Grows every frame in Update; zeroed by a new detection or an explore trigger.
    /// </summary>
    private float cooldownTimer = 0f;

    private bool shoeWaitingForSecondHold = false;
    private float shoeExplodeTimer = 0f;

    /// <summary>
    /// Starts at 0, so detection stays off for the first timeBetweenUsers seconds and again after
    /// each guide run sets it back to 0.
    /// </summary>
    private float userWaitTimer = 0f;
    private float startDelayTimer = 0f;
    /// <summary>
    /// Latched when the user first appears and cleared when the user leaves; both mode handlers
    /// require it.
    /// </summary>
    private bool wasUserDetected = false;

    private bool exploreActive = false; // prevents re-entry into explore sequence
    private HotspotTrigger activeExploreHotspot = null;

    /// <summary>
    /// Every hotspot starts hidden; explore mode then shows all of them at once, while guide mode
    /// waits for HandleGuideModeStart.
    /// </summary>
    private void Start()
    {
        foreach (var h in hotspots)
        {
            if (h.hotspot != null)
                h.hotspot.gameObject.SetActive(false);
        }

        if (!guideMode)
        {
            foreach (var h in hotspots)
            {
                if (h.hotspot != null)
                {
                    h.hotspot.guideMode = false;
                    h.hotspot.gameObject.SetActive(true);
                    h.hotspot.FadeIn();
                }
            }
            IsReadyForUser = true;
        }
    }

    private void Update()
    {
        cooldownTimer += Time.deltaTime;
        HandleUserDetection();
        HandleShoeExplodeCountdown();

        if (guideMode)
        {
            HandleGuideModeStart();
            HandleGuideMode();
        }
        else
        {
            HandleExploreMode();
        }
    }

    /// <summary>
    /// With timeBetweenUsers 5, the bool is forced false for the first 5 seconds. After that it
    /// goes true once per appearance, and only if coolDownTime has passed since cooldownTimer was
    /// last zeroed. A present user inside the cooldown matches neither branch, so nothing changes
    /// until the cooldown ends.
    /// </summary>
    private void HandleUserDetection()
    {
        if (idleDetection == null) return;

        // Waiting for time between users
        if (userWaitTimer < timeBetweenUsers)
        {
            userWaitTimer += Time.deltaTime;
            wasUserDetected = false;

            // Ensure false during wait
            UIAnimation.SetBool(userDetectedTrigger, false);
            return;
        }

        // Rising edge only
        if (idleDetection.userDetected && cooldownTimer >= coolDownTime)
        {
            if (!wasUserDetected)
            {
                UIAnimation.SetBool(userDetectedTrigger, true);
                wasUserDetected = true;
                cooldownTimer = 0f;
            }
        }
        else if (!idleDetection.userDetected)
        {
            // Reset when user disappears
            wasUserDetected = false;
            UIAnimation.SetBool(userDetectedTrigger, false);
        }
    }

    public void SetReadyForUser(bool ready)
    {
        IsReadyForUser = ready;
    }

    private void TriggerAnimation(Animator anim, string triggerName)
    {
        if (anim != null && !string.IsNullOrEmpty(triggerName))
            anim.SetTrigger(triggerName);
    }

    /// <summary>
    /// Runs only while guideIndex is 0 and the first hotspot is hidden. A non-positive timer is
    /// reloaded with delayStart and then counted down, so with delayStart 2 the first hotspot
    /// appears about 2 seconds after the user is detected. Once it is active, the check fails and
    /// the countdown stops.
    /// </summary>
    private void HandleGuideModeStart()
    {
        if (!IsReadyForUser || !wasUserDetected) return;

        if (guideIndex == 0 && hotspots.Count > 0 && !hotspots[0].hotspot.gameObject.activeSelf)
        {
            if (startDelayTimer <= 0f)
                startDelayTimer = delayStart;

            startDelayTimer -= Time.deltaTime;

            if (startDelayTimer <= 0f)
            {
                ActivateGuideHotspot(0);
            }
        }
    }


    /// <summary>
    /// waitingForSelection makes a selection fire only once per hotspot. It is cleared only after
    /// GuideCooldown has shown the next hotspot.
    /// </summary>
    private void HandleGuideMode()
    {
        if (ended || guideIndex >= hotspots.Count)
            return;

        var current = hotspots[guideIndex];

        if (current.hotspot != null && !waitingForSelection && current.hotspot.hasSelected)
        {
            waitingForSelection = true;

            // Shoe starts spinning right after selection
            if (shoeRotation != null)
            {
                shoeRotation.ResetAndHold(shoeHoldTime);
                shoeExplodeTimer = shoeExplodeTime;
                shoeWaitingForSecondHold = true;
            }

            // Both coroutines run at once: the animations wait for the shoe, while the cooldown
            // counts from the moment of selection.
            StartCoroutine(WaitForShoeResetThenAnimate(current));
            StartCoroutine(GuideCooldown(current));
        }
    }


    /// <summary>
    /// RestSequence clears IsReset before its first yield, so after ResetAndHold this loop waits
    /// for the return to rest. Without shoeRotation the triggers fire on the same frame.
    /// </summary>
    private IEnumerator WaitForShoeResetThenAnimate(HotspotTrigger current)
    {
        if (shoeRotation != null)
        {
            while (!shoeRotation.IsReset)
                yield return null;
        }

        // Shoe is reset → trigger animations
        TriggerAnimation(UIAnimation, current.uiTriggerName);
        TriggerAnimation(MeshAnimation, current.meshTriggerName);
    }

    /// <summary>
    /// After coolDownTime the current hotspot is hidden and the next one is shown. After the last
    /// one, the whole run is reset.
    /// </summary>
    private IEnumerator GuideCooldown(HotspotTrigger current)
    {
        yield return new WaitForSeconds(coolDownTime);

        current.hotspot.gameObject.SetActive(false);
        guideIndex++;

        if (guideIndex < hotspots.Count)
        {
            ActivateGuideHotspot(guideIndex);
            waitingForSelection = false;
        }
        else
        {
            ended = true;
            UIAnimation.SetBool(userDetectedTrigger, false);
            // Restarts the between-users wait, during which HandleUserDetection also keeps the UI
            // bool false.
            userWaitTimer = 0f;
            guideIndex = 0;
            waitingForSelection = false;
            shoeWaitingForSecondHold = false;

            foreach (var h in hotspots)
            {
                h.triggeredAlready = false;
                if (h.hotspot != null)
                {
                    h.hotspot.hasSelected = false;
                    h.hotspot.gameObject.SetActive(false);
                }
            }

            // Waits, with ended still true, until the wait has run out, a user is present and the
            // director is ready; then it waits delayStart more before showing the first hotspot
            // again.
            yield return new WaitUntil(() =>
                userWaitTimer >= timeBetweenUsers &&
                idleDetection != null &&
                idleDetection.userDetected &&
                IsReadyForUser);

            startDelayTimer = delayStart;
            ended = false;
            yield return new WaitForSeconds(delayStart);

            ActivateGuideHotspot(0);
        }
    }

    /// <summary>
    /// hasSelected is cleared after ResetState and FadeIn so that a stale selection cannot advance
    /// the guide at once.
    /// </summary>
    private void ActivateGuideHotspot(int index)
    {
        var entry = hotspots[index];
        if (entry.hotspot != null)
        {
            entry.hotspot.guideMode = true;
            entry.hotspot.gameObject.SetActive(true);
            entry.hotspot.ResetState();
            entry.hotspot.FadeIn();
            entry.hotspot.hasSelected = false;
            entry.triggeredAlready = false;
        }
    }

    /// <summary>
    /// The first entry in list order that is selected, not yet triggered and outside the cooldown
    /// wins; the return limits this to one trigger per frame.
    /// </summary>
    private void HandleExploreMode()
    {
        if (!IsReadyForUser || !wasUserDetected) return;
        if (exploreActive) return; // ignore new selections until current sequence finishes

        foreach (var entry in hotspots)
        {
            if (entry.hotspot == null) continue;

            if (entry.hotspot.hasSelected && !entry.triggeredAlready && cooldownTimer >= coolDownTime)
            {
                // Start the explore sequence (locks new interactions)
                exploreActive = true;
                activeExploreHotspot = entry;

                TriggerExploreHotspot(entry);
                return;
            }
        }
    }

    private void TriggerExploreHotspot(HotspotTrigger entry)
    {
        cooldownTimer = 0f;
        entry.triggeredAlready = true;

        // Hide all others immediately
        foreach (var h in hotspots)
        {
            if (h == entry) continue;
            if (h.hotspot != null)
                h.hotspot.gameObject.SetActive(false);
        }

        // Start shoe explode + counting
        if (shoeRotation != null)
        {
            shoeRotation.ResetAndHold(shoeHoldTime);
            shoeExplodeTimer = shoeExplodeTime;
            shoeWaitingForSecondHold = true;
        }

        // Start sequence: wait for shoe reset → run animations → run cooldown → reset → cleanup
        StartCoroutine(ExploreSequence(entry));
    }

    /// <summary>
    /// The timeline runs: animations once the shoe is reset, then coolDownTime, then a 1-second
    /// fade of the chosen hotspot, then the others reappear and the lock opens.
    /// </summary>
    private IEnumerator ExploreSequence(HotspotTrigger entry)
    {
        // Wait for shoe to be fully reset before triggers
        yield return WaitForShoeResetThenAnimate(entry);

        // Wait the cooldown window (countdown)
        yield return new WaitForSeconds(coolDownTime);

        // Cleanup: fade/hide the triggered hotspot and reset its flags
        if (entry.hotspot != null)
        {
            entry.hotspot.FadeOut();
            // Flags are cleared before the 1-second wait, but exploreActive still blocks new
            // selections until the end.
            entry.hotspot.hasSelected = false;
            entry.triggeredAlready = false;
            yield return new WaitForSeconds(1f);
            // Make it inactive so it doesn't "finish" visually
            entry.hotspot.gameObject.SetActive(false);
        }

        // Re-enable all other hotspots and reset their flags/states
        foreach (var other in hotspots)
        {
            if (other == entry) continue;
            if (other.hotspot != null)
            {
                other.hotspot.gameObject.SetActive(true);
                other.hotspot.FadeIn();
                other.hotspot.hasSelected = false;
                other.triggeredAlready = false;
            }
        }

        // Reset explore lock so new selections can trigger sequences
        exploreActive = false;
        activeExploreHotspot = null;
    }

    /// <summary>
    /// With shoeExplodeTime 3, the second ResetAndHold comes about 3 seconds after the selection.
    /// If the shoe is still resetting, ResetAndHold ignores the call, yet the pending flag is still
    /// cleared.
    /// </summary>
    private void HandleShoeExplodeCountdown()
    {
        if (shoeWaitingForSecondHold && shoeExplodeTimer > 0f)
        {
            shoeExplodeTimer -= Time.deltaTime;

            if (shoeExplodeTimer <= 0f && shoeRotation != null)
            {
                shoeRotation.ResetAndHold(shoeHoldTime);
                shoeWaitingForSecondHold = false;
            }
        }
    }
}
