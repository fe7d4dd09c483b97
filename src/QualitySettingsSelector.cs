/*
 * Fills a dropdown with the project's quality level names, restores the saved level from
 * PlayerPrefs, and applies and saves each new choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QualitySettingsSelector : MonoBehaviour
{
    public Dropdown qualityDropdown; // Dropdown UI for selecting quality

    private void Start()
    {
        PopulateDropdown();
        // The listener is added after PopulateDropdown sets the saved value, so that assignment
        // does not call ChangeQuality.
        qualityDropdown.onValueChanged.AddListener(ChangeQuality);
        LoadSettings();
    }

    private void PopulateDropdown()
    {
        qualityDropdown.ClearOptions();

        // Get quality names dynamically from Unity's Quality Settings
        string[] qualityLevels = QualitySettings.names;
        List<string> options = new List<string>(qualityLevels);

        qualityDropdown.AddOptions(options);

        // Fetch and display the current quality index
        qualityDropdown.value = PlayerPrefs.GetInt("QualityIndex", QualitySettings.GetQualityLevel());
        qualityDropdown.RefreshShownValue();
    }

    private void ChangeQuality(int index)
    {
        // Passing true also applies the changes that are expensive to switch, such as
        // anti-aliasing.
        QualitySettings.SetQualityLevel(index, true);
        PlayerPrefs.SetInt("QualityIndex", index);
        PlayerPrefs.Save();
    }

    private void LoadSettings()
    {
        int qualityIndex = PlayerPrefs.GetInt("QualityIndex", QualitySettings.GetQualityLevel());
        qualityDropdown.value = qualityIndex;
        // The dropdown already holds this index, so setting its value raises no change event; the
        // level is therefore applied here directly.
        QualitySettings.SetQualityLevel(qualityIndex, true);
        qualityDropdown.RefreshShownValue();
    }
}
