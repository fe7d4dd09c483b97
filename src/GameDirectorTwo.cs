using System.Collections;
using UnityEngine;

/// <summary>
/// Offers four hotspots chosen by gazing at the closest one or by a hotspot disabling its own
/// object; each plays its UI and xray animations, and after all four the final video plays before a
/// reset.
/// </summary>
public class GameDirectorTwo : MonoBehaviour
{
    [Header("Hotspots (order matters - see header)")]
    public GameObject[] hotspotObjects;    // Length 4
    private HotSpot[] hotspotComponents;   // cached components
    [Header("UI tick objects (same order as hotspots)")]
    public GameObject[] hotspotTicks;      // Length 4 (assign in inspector)

    [Header("Animators + Video")]
    public Animator UiAnimation;
    public Animator MeshAnimtion;
    public Animator VideoAnimation;
    public GameObject endVideo;

    [Header("Boot / Start / Reset")]
    public float bootUpTimer = 3f;
    public bool StartExperience = false;
    public bool ResetExperience = false;
    private float bootUpTimerInitial;
    public IdleDetection idleDetection;

    [Header("Selection (gaze)")]
    public Camera mainCamera;
    public float HoldTime = 2f;
    private float selectionTimer = 0f;
    private HotSpot lastTrackedHotspot = null;

    [Header("Playback / Timing")]
    public float TimeInXray = 5f;              // how long xray (spawned state) stays active
    public float videoLength = 3f;             // per-hotspot video length
    public float finalVideoLength = 10f;       // Custom final length

    public string currentSelectedHotspot = ""; // set when a hotspot is selected

    // internal
    private bool spawnTriggered = false;
    private bool finalSequenceRunning = false; // Flag for custom final sequence
    private Coroutine hotspotSequence;         // the running PlayHotspotSequence, stopped on reset
    /// <summary>
    /// Last-seen activeSelf per hotspot, so a change from active to inactive is seen once as a
    /// trigger.
    /// </summary>
    private bool[] wasHotspotActive;          // track active states to detect disables
    private bool[] played;                    // per-hotspot played flag (true once its sequence is done)
    public bool isPlaying = false;
    public bool isBusy = false;
    public int totalHotspotsPlayed = 0;
    void Start()
    {
        bootUpTimerInitial = bootUpTimer;
        if (mainCamera == null)
            mainCamera = Camera.main;

        // A null array is treated as zero hotspots here, though later loops read
        // hotspotObjects.Length directly.
        int n = hotspotObjects != null ? hotspotObjects.Length : 0;
        hotspotComponents = new HotSpot[n];
        wasHotspotActive = new bool[n];
        played = new bool[n];

        for (int i = 0; i < n; i++)
        {
            if (hotspotObjects[i] != null)
            {
                hotspotComponents[i] = hotspotObjects[i].GetComponent<HotSpot>();
                wasHotspotActive[i] = hotspotObjects[i].activeSelf;
                played[i] = false;
            }
            else
            {
                wasHotspotActive[i] = false;
                played[i] = false;
            }
        }

        // Initial spawn is handled by HandleBootUpSpawn when StartExperience==true
        if (StartExperience)
        {
            isPlaying = true;
        }
    }

    void Update()
    {
        // Detection is ignored while the final sequence runs, so the end video is not interrupted
        // by a restart.
        if (!idleDetection.systemIdle && idleDetection.userDetected && !finalSequenceRunning)
        {
            UiAnimation.SetBool("UserFound", true);
            StartExperience = true;
        }
        // Idle outranks detection in the same frame: the reset runs and clears StartExperience.
        if (idleDetection.systemIdle)
        {
            UiAnimation.SetBool("UserFound", false);
            ResetExperience = true;
        }
        HandleResetExperience();
        // Clears spawnTriggered every frame, so once bootUpTimer reaches zero HandleBootUpSpawn
        // spawns again each frame while StartExperience holds.
        HandleStartExperience();
        HandleBootUpSpawn();

        if (!isPlaying)
        {
            // Also clear highlight & selection when not playing
            ClearHighlights();
            lastTrackedHotspot = null;
            selectionTimer = 0f;
            return;
        }

        // detect external disables (so GameDirector triggers when a hotspot object is turned off by HotSpot)
        CheckHotspotDisabled();

        // After triggers, we allow selection tracking again
        UpdateClosestHotspot();
    }

    // -------------------
    // Spawn / Reset
    // -------------------
    private void HandleBootUpSpawn()
    {
        // Spawning waits bootUpTimer seconds after the experience starts; the timer is restored
        // only on reset.
        if (spawnTriggered) return;
        if (!StartExperience) return;

        bootUpTimer -= Time.deltaTime;
        if (bootUpTimer > 0f) return;

        SetAllHotspotsSpawn(true);
        spawnTriggered = true;
        isPlaying = true;
    }

    private void HandleStartExperience()
    {
        spawnTriggered = false;
    }

    /// <summary>
    /// Returns everything to the pre-visitor state: unspawned, timers restored, ticks and played
    /// flags cleared, and the director neither playing nor busy.
    /// </summary>
    private void HandleResetExperience()
    {
        if (!ResetExperience) return;

        SetAllHotspotsSpawn(false);
        // A sequence still playing stops here, so it cannot finish into the next session.
        if (hotspotSequence != null) StopCoroutine(hotspotSequence);

        bootUpTimer = bootUpTimerInitial;
        spawnTriggered = false;
        ResetExperience = false;
        StartExperience = false;
        isPlaying = false;
        isBusy = false;

        // reactivate hotspot objects if they were disabled by triggers
        for (int i = 0; i < hotspotObjects.Length; i++)
        {
            if (hotspotObjects[i] != null)
            {
                hotspotObjects[i].SetActive(true);
                // The objects are reactivated here, so the stored state is set to match and
                // CheckHotspotDisabled does not see a change next frame.
                wasHotspotActive[i] = true; // sync so we don't trigger immediately
            }

            // Also deactivate ticks on reset (safe)
            if (hotspotTicks != null && i < hotspotTicks.Length && hotspotTicks[i] != null)
            {
                hotspotTicks[i].SetActive(false);
            }

            played[i] = false;
            // Turns off what a stopped sequence had switched on.
            if (hotspotComponents[i] != null) hotspotComponents[i].SetSelected(false);
            var keys = GetAnimKeysForIndex(i);
            UiAnimation.SetBool(keys.uiParamOn, false);
            MeshAnimtion.SetBool(keys.meshParamOn, false);
        }
        totalHotspotsPlayed = 0;
    }

    private void SetAllHotspotsSpawn(bool value)
    {
        // Uses the non-short-circuit &, which gives the same result for bools. Spawning is refused
        // while busy; unspawning always goes through.
        if (isBusy & value)
        {
            Debug.Log("Cannot spawn hotspots while busy.");
            return;
        }
        foreach (var hs in hotspotComponents)
        {
            if (hs != null)
                hs.SetSpawn(value);
        }
    }

    private void ClearHighlights()
    {
        foreach (var hs in hotspotComponents)
        {
            if (hs != null)
                hs.SetHighlight(false);
        }
    }

    // -------------------
    // Closest hotspot + selection
    // -------------------
    private void UpdateClosestHotspot()
    {
        if (isBusy)
        {
            return;
        }
        HotSpot closestHotspot = null;
        float minDistance = float.PositiveInfinity;
        Vector3 camPos = mainCamera.transform.position;

        // find closest among those we consider valid (optional: spawned only)
        foreach (var hs in hotspotComponents)
        {
            if (hs == null) continue;
            if (hs.targetWorldObject == null) continue;
            if (!hs.isSpawned) continue; // only consider hotspots that are spawned for selection

            float d = Vector3.Distance(camPos, hs.targetWorldObject.position);
            if (d < minDistance)
            {
                minDistance = d;
                closestHotspot = hs;
            }
        }

        // If none valid, clear highlights & selection timer
        if (closestHotspot == null)
        {
            foreach (var hs in hotspotComponents)
            {
                if (hs != null) hs.SetHighlight(false);
            }
            lastTrackedHotspot = null;
            selectionTimer = 0f;
            return;
        }

        // highlight only the closest
        foreach (var hs in hotspotComponents)
        {
            if (hs != null)
                hs.SetHighlight(hs == closestHotspot);
        }

        // selection timer logic
        if (closestHotspot != lastTrackedHotspot)
        {
            selectionTimer = 0f;
            lastTrackedHotspot = closestHotspot;
        }

        selectionTimer += Time.deltaTime;

        if (selectionTimer >= HoldTime)
        {
            // mark as selected for this hotspot
            int idx = IndexOfHotspot(closestHotspot);
            // Hotspots already played are not selected again, but the timer still resets.
            if (idx >= 0 && !played[idx])
            {
                // choose the selected hotspot as active one (single select)

                closestHotspot.SetSelected(true);

                currentSelectedHotspot = closestHotspot.hotspotID;

                // Start the playback sequence for this hotspot
                hotspotSequence = StartCoroutine(PlayHotspotSequence(idx));
            }

            // reset selection timer so reselection can happen later while not busy / not have ticked
            selectionTimer = 0f;
        }
        else
        {
            // not selected until the hold time is reached
            closestHotspot.SetSelected(false);
        }
    }

    private int IndexOfHotspot(HotSpot hs)
    {
        for (int i = 0; i < hotspotComponents.Length; i++)
        {
            if (hotspotComponents[i] == hs) return i;
        }
        return -1;
    }

    // -------------------
    // Detect external disables / triggers
    // -------------------
    private void CheckHotspotDisabled()
    {
        // Edge detection: only a change from active to inactive calls OnHotspotTurnedOff, and the
        // stored state is updated after it.
        for (int i = 0; i < hotspotObjects.Length; i++)
        {
            if (hotspotObjects[i] == null) continue;
            bool currentActive = hotspotObjects[i].activeSelf;
            if (wasHotspotActive[i] && !currentActive)
            {
                OnHotspotTurnedOff(i);
            }
            wasHotspotActive[i] = currentActive;
        }
    }

    private void OnHotspotTurnedOff(int index)
    {
        // A hotspot turned off while another sequence plays is recorded as inactive and never
        // played from this trigger.
        if (isBusy)
        {
            Debug.Log($"Hotspot {index} turned off but director is busy — ignoring trigger.");
            return;
        }

        Debug.Log($"Hotspot {index} has been turned off -> triggering action.");
        hotspotSequence = StartCoroutine(PlayHotspotSequence(index));
    }

    // -------------------
    // Play a hotspot's sequence: UI anim -> XRay (TimeInXray) -> video -> mark played
    // -------------------
    private IEnumerator PlayHotspotSequence(int index)
    {
        if (index < 0 || index >= hotspotComponents.Length) { Debug.LogWarning("PlayHotspotSequence: invalid index " + index); yield break; }
        if (played[index])
        {
            Debug.Log($"Hotspot {index} already played; ignoring.");
            yield break;
        }

        // Set before any waiting so gaze selection and disable triggers do not start a second
        // sequence meanwhile.
        isBusy = true;

        if (hotspotTicks != null && index < hotspotTicks.Length && hotspotTicks[index] != null)
        {
            hotspotTicks[index].SetActive(true);
        }

        HotSpot hs = hotspotComponents[index];

        // ensure selected flag true while playing
        if (hs != null) hs.SetSelected(true);

        // get anim param keys
        var keys = GetAnimKeysForIndex(index);
        string uiParamOn = keys.uiParamOn;
        string meshParamOn = keys.meshParamOn;

        // Begin animations:
        if (!string.IsNullOrEmpty(uiParamOn)) UiAnimation.SetBool(uiParamOn, true);
        if (!string.IsNullOrEmpty(meshParamOn)) MeshAnimtion.SetBool(meshParamOn, true);

        // Wait exactly TimeInXray while the scene (xray) is spawned
        float timer = TimeInXray;
        while (timer > 0f)
        {
            // ensure no other hotspot objects are spawned — because HotSpot combines visuals, we simply keep spawn false
            SetAllHotspotsSpawn(false);
            timer -= Time.deltaTime;
            yield return null;
        }

        // stop animations
        if (!string.IsNullOrEmpty(uiParamOn)) UiAnimation.SetBool(uiParamOn, false);
        if (!string.IsNullOrEmpty(meshParamOn)) MeshAnimtion.SetBool(meshParamOn, false);


        // Marked played before the video wait, so a reselection during that wait is refused.
        played[index] = true;
        totalHotspotsPlayed++;

        // ===== Finish this hotspot =====
        if (hs != null)
        {
            hs.SetSelected(false);
            currentSelectedHotspot = "Played";
        }

        // final waiting for the per-hotspot video length
        if (videoLength > 0f)
        {
            float vTimer = videoLength;
            while (vTimer > 0f)
            {
                vTimer -= Time.deltaTime;
                yield return null;
            }
        }

        // Cleared before the final check, but FinalSequenceTimer sets busy again straight away if
        // all hotspots are done.
        isBusy = false;

        // If all four hotspots have finished, trigger custom final sequence
        if (AllHotspotsPlayed())
        {
            if (!finalSequenceRunning)
            {
                finalSequenceRunning = true;
                UiAnimation.SetBool("UserFound", false);

                VideoAnimation.SetBool("PlayVideo", true);



                // 🔹 Turn off all UI ticks during the final sequence
                if (hotspotTicks != null)
                {
                    for (int i = 0; i < hotspotTicks.Length; i++)
                    {
                        if (hotspotTicks[i] != null)
                            hotspotTicks[i].SetActive(false);
                    }
                }

                // 🔹 Activate end video GameObject
                if (endVideo != null) endVideo.SetActive(true);


                // Start timer for custom final sequence
                StartCoroutine(FinalSequenceTimer());
                // The reset runs on the next frame, while FinalSequenceTimer keeps the director
                // busy and blocks new detections for finalVideoLength.
                ResetExperience = true;
            }
        }
        else
        {
            // Any hotspot other than the last turns the video bool off.
            VideoAnimation.SetBool("PlayVideo", false);
        }
    }

    private IEnumerator FinalSequenceTimer()
    {
        isBusy = true;
        finalSequenceRunning = true;

        yield return new WaitForSeconds(finalVideoLength); // Custom delay

        // The end video has played: hide it and turn its animator bool off.
        VideoAnimation.SetBool("PlayVideo", false);
        if (endVideo != null) endVideo.SetActive(false);
        isBusy = false;

        finalSequenceRunning = false;

    }

    /// <summary>
    /// True for an empty array, so with no hotspots the first finished sequence would count as all
    /// played.
    /// </summary>
    private bool AllHotspotsPlayed()
    {
        for (int i = 0; i < played.Length; i++)
        {
            if (!played[i]) return false;
        }
        return true;
    }

    // Simple mapping for animator param names
    private (string uiParamOn, string uiParamOff, string meshParamOn, string meshParamOff) GetAnimKeysForIndex(int index)
    {
        switch (index)
        {
            case 0: return ("UIHyper", "UIHyper", "XrayHyper", "XrayHyper");
            case 1: return ("UIStrike", "UIStrike", "XrayStrike", "XrayStrike");
            case 2: return ("UIRods", "UIRods", "XrayRods", "XrayRods");
            case 3: return ("UILock", "UILock", "XrayLockup", "XrayLockup");
            default: return ("", "", "", "");
        }
    }
}
