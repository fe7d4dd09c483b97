using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class PlayerPrefsViewer : MonoBehaviour
{
    public TMP_Text outputText; // Assign TextMeshPro Text UI here

    void Start()
    {
        DisplayPlayerPrefs();
    }

    void DisplayPlayerPrefs()
    {
        if (outputText == null)
        {
            Debug.LogError("Output TextMeshProUGUI is not assigned!");
            return;
        }

        // One line per key is appended, so the list runs in the order of expectedKeys.
        string displayText = "PlayerPrefs Data:\n";

        // Auto-detect saved keys
        List<string> keys = FindAllPlayerPrefsKeys();

        if (keys.Count == 0)
        {
            displayText += "No data found in PlayerPrefs.";
        }
        else
        {
            foreach (string key in keys)
            {
                string value = GetPlayerPrefValue(key);
                displayText += key + ": " + value + "\n";
            }
        }

        outputText.text = displayText;
    }

    // Detect all keys used in PlayerPrefs
    List<string> FindAllPlayerPrefsKeys()
    {
        // PlayerPrefs cannot list its keys, so only the names below are shown. A new setting must
        // be added here to appear.
        List<string> keys = new List<string>();

        // List the expected keys
        string[] expectedKeys = new string[]
        {
            "FPSIndex",
            "VSync",
            "UnlockFPS",
            "RotationOffsetX",
            "RotationOffsetY",
            "RotationOffsetZ",
            "ToggleState",
            "SelectedHour",
            "SelectedMinute"
        };

        // Check which of these keys exist in PlayerPrefs
        foreach (string key in expectedKeys)
        {
            if (PlayerPrefs.HasKey(key))
            {
                keys.Add(key);
            }
        }

        return keys;
    }

    // Get value from PlayerPrefs, detecting its type dynamically
    string GetPlayerPrefValue(string key)
    {
        // Keys outside the expected list, or deleted keys, show as "N/A".
        if (!PlayerPrefs.HasKey(key)) return "N/A";

        // Try reading as an int
        int intValue = PlayerPrefs.GetInt(key, int.MinValue);

        // Try reading as a float
        float floatValue = PlayerPrefs.GetFloat(key, float.MinValue);

        // Try reading as a string
        string strValue = PlayerPrefs.GetString(key, "__NULL__");

        // Dynamically return the correct type
        if (intValue != int.MinValue)
        {
            return intValue.ToString();
        }
        else if (floatValue != float.MinValue)
        {
            // Two decimals, so 0.5 shows as "0.50".
            return floatValue.ToString("F2"); // Format float
        }
        else if (strValue != "__NULL__")
        {
            return strValue;
        }

        return "Unknown Type";
    }
}
