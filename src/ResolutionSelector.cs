/*
 * Offers five fixed resolutions and a fullscreen toggle, applies each change to the Screen, and
 * remembers both choices in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResolutionSelector : MonoBehaviour
{
    public Dropdown resolutionDropdown; // Dropdown for resolution selection
    public Toggle fullscreenToggle; // Toggle for fullscreen mode

    /// <summary>
    /// The list order sets the dropdown indexes: index 0 is 1920x1080 and index 2 is 1600x900.
    /// </summary>
    private List<Vector2Int> resolutions = new List<Vector2Int>
    {
        new Vector2Int(1920, 1080),
        new Vector2Int(720, 420),
        new Vector2Int(1600, 900),
        new Vector2Int(1024, 768),
        new Vector2Int(800, 600)
    };

    private void Start()
    {
        PopulateDropdown();
        // PopulateDropdown has already set the saved index, so that assignment does not call
        // ChangeResolution.
        resolutionDropdown.onValueChanged.AddListener(ChangeResolution);
        fullscreenToggle.onValueChanged.AddListener(SetFullscreen);
        LoadSettings();
    }

    private void PopulateDropdown()
    {
        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();

        foreach (var res in resolutions)
        {
            options.Add(res.x + "x" + res.y);
        }

        resolutionDropdown.AddOptions(options);

        // Fetch the current resolution index and display it
        resolutionDropdown.value = PlayerPrefs.GetInt("ResolutionIndex", 0);
        resolutionDropdown.RefreshShownValue();
    }

    private void ChangeResolution(int index)
    {
        Vector2Int selectedResolution = resolutions[index];
        // Keeps whatever fullscreen state the screen currently has.
        Screen.SetResolution(selectedResolution.x, selectedResolution.y, Screen.fullScreen);
        PlayerPrefs.SetInt("ResolutionIndex", index);
        PlayerPrefs.Save();
    }

    private void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
        PlayerPrefs.SetInt("Fullscreen", isFullscreen ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void LoadSettings()
    {
        // The saved index is only shown in the dropdown here; Screen.SetResolution runs only when
        // the user picks an entry.
        resolutionDropdown.value = PlayerPrefs.GetInt("ResolutionIndex", 0);
        // The toggle listener is already attached, so a saved value that differs from the toggle's
        // current state runs SetFullscreen and applies it.
        fullscreenToggle.isOn = PlayerPrefs.GetInt("Fullscreen", 0) == 1;
        resolutionDropdown.RefreshShownValue();
    }
}
