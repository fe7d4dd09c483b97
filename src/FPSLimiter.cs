/*
 * Builds a frame-rate menu and two toggles, applies each choice to Unity's frame target and V-Sync
 * count, and stores all three values in PlayerPrefs on every change. Saved values are applied in
 * Start before the listeners are attached, so restoring them does not trigger a save.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FPSLimiter : MonoBehaviour
{
    [SerializeField] private Dropdown fpsDropdown;  // Dropdown for FPS selection
    [SerializeField] private Toggle vSyncToggle;      // Optional: Toggle for V-Sync
    [SerializeField] private Toggle unlockFPSToggle; // Optional: Toggle for unlocking FPS

    /// <summary>
    /// Indexes line up one to one with the six dropdown labels added in Start.
    /// </summary>
    private int[] fpsOptions = { 30, 60, 120, 144, 240, 0 }; // 0 = Unlimited

    private void Start()
    {
        // Populate dropdown options
        fpsDropdown.ClearOptions();
        fpsDropdown.AddOptions(new List<string> { "30", "60", "120", "144", "240", "Unlimited" });

        // Load saved settings
        LoadSettings();

        // Add listeners
        fpsDropdown.onValueChanged.AddListener((index) => { SetFPS(fpsOptions[fpsDropdown.value]); SaveSettings(); });
        vSyncToggle.onValueChanged.AddListener((value) => { ToggleVSync(vSyncToggle.isOn); SaveSettings(); });
        unlockFPSToggle.onValueChanged.AddListener((value) => { UnlockFPS(unlockFPSToggle.isOn); SaveSettings(); });
    }

    public void SetFPS(int fps)
    {
        // A value of 0 or below becomes -1, Unity's setting for no explicit target, while 144
        // stays 144.
        Application.targetFrameRate = fps > 0 ? fps : -1;
    }

    public void ToggleVSync(bool enabled)
    {
        QualitySettings.vSyncCount = enabled ? 1 : 0;
    }

    public void UnlockFPS(bool unlock)
    {
        // Unlocking overrides the dropdown, and locking again reapplies the rate of the selected
        // entry; for example, index 2 gives 120.
        if (unlock)
        {
            Application.targetFrameRate = -1;
        }
        else
        {
            SetFPS(fpsOptions[fpsDropdown.value]);
        }
    }

    private void SaveSettings()
    {
        PlayerPrefs.SetInt("FPSIndex", fpsDropdown.value);
        PlayerPrefs.SetInt("VSync", vSyncToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("UnlockFPS", unlockFPSToggle.isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void LoadSettings()
    {
        int savedFPSIndex = PlayerPrefs.GetInt("FPSIndex", 1); // Default to 60 FPS
        fpsDropdown.value = savedFPSIndex;
        fpsDropdown.RefreshShownValue();

        vSyncToggle.isOn = PlayerPrefs.GetInt("VSync", 0) == 1;
        unlockFPSToggle.isOn = PlayerPrefs.GetInt("UnlockFPS", 0) == 1;

        // Apply saved settings
        SetFPS(fpsOptions[savedFPSIndex]);
        ToggleVSync(vSyncToggle.isOn);
        // Called after SetFPS so that an unlocked setting wins over the saved dropdown rate.
        UnlockFPS(unlockFPSToggle.isOn);
    }
}
