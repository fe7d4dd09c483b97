/*
 * Reloads the active scene at a user-chosen hour and minute, 120 seconds after the clock is first
 * seen at that time. Dropdowns and a toggle set the time and the enable flag, and both are stored
 * in PlayerPrefs. Update polls the clock every frame, and a coroutine performs the delayed reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneReloader : MonoBehaviour
{
    public Dropdown hourDropdown;  // Dropdown for selecting hour
    public Dropdown minuteDropdown; // Dropdown for selecting minute
    public Toggle enableToggle;     // Toggle for enabling scene reload

    private int selectedHour;
    private int selectedMinute;
    private bool isEnabled;
    /// <summary>
    /// Blocks further reloads while set; ReloadSceneWithDelay sets it, and Update clears it once
    /// the minute no longer matches.
    /// </summary>
    private bool hasReloaded;

    private void Start()
    {
        PopulateDropdowns();
        hourDropdown.onValueChanged.AddListener(delegate { UpdateSelectedTime(); });
        minuteDropdown.onValueChanged.AddListener(delegate { UpdateSelectedTime(); });
        enableToggle.onValueChanged.AddListener(delegate { ToggleStateChanged(); });

        // The toggle listener is already attached, so restoring a different saved state runs
        // ToggleStateChanged.
        LoadSettings();
        // Copies the restored dropdown values into the fields, since they were set before the
        // listeners existed.
        UpdateSelectedTime();
    }

    private void Update()
    {
        if (isEnabled && !hasReloaded)
        {
            System.DateTime currentTime = System.DateTime.Now;
            if (currentTime.Hour == selectedHour && currentTime.Minute == selectedMinute)
            {
                // hasReloaded is set in the coroutine's first step, so later frames in the same
                // minute start no second coroutine.
                StartCoroutine(ReloadSceneWithDelay());
            }
        }
        else if (System.DateTime.Now.Minute != selectedMinute)
        {
            // With 01:00 selected, for example, the match at 01:00 starts the reload, and from
            // 01:01 this flag is clear again.
            hasReloaded = false;
        }
    }

    private void PopulateDropdowns()
    {
        hourDropdown.ClearOptions();
        minuteDropdown.ClearOptions();

        for (int i = 0; i < 24; i++)
        {
            // D2 pads to two digits, so 7 becomes "07" and each option's index equals its number.
            hourDropdown.options.Add(new Dropdown.OptionData(i.ToString("D2")));
        }

        for (int i = 0; i < 60; i++)
        {
            minuteDropdown.options.Add(new Dropdown.OptionData(i.ToString("D2")));
        }

        hourDropdown.value = PlayerPrefs.GetInt("SelectedHour", 1); // Default 01:00
        minuteDropdown.value = PlayerPrefs.GetInt("SelectedMinute", 0);
    }

    private void UpdateSelectedTime()
    {
        selectedHour = hourDropdown.value;
        selectedMinute = minuteDropdown.value;

        PlayerPrefs.SetInt("SelectedHour", selectedHour);
        PlayerPrefs.SetInt("SelectedMinute", selectedMinute);
        PlayerPrefs.Save();
    }

    private void ToggleStateChanged()
    {
        isEnabled = enableToggle.isOn;
        PlayerPrefs.SetInt("ToggleState", isEnabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void LoadSettings()
    {
        isEnabled = PlayerPrefs.GetInt("ToggleState", 0) == 1;
        enableToggle.isOn = isEnabled;
    }

    private IEnumerator ReloadSceneWithDelay()
    {
        hasReloaded = true;
        yield return new WaitForSeconds(120); // Delay before restarting
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); // Reload current scene
    }
}
