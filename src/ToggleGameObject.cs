using UnityEngine;

/// <summary>
/// Flips objectToToggle on each press of toggleKey; objectToToggle must be assigned.
/// </summary>
public class ToggleGameObject : MonoBehaviour
{
    public KeyCode toggleKey = KeyCode.Space; // Key to toggle the GameObject
    public GameObject objectToToggle;         // GameObject to enable/disable

    private void Update()
    {
        if (Input.GetKeyDown(toggleKey)) // Check for key press
        {
            objectToToggle.SetActive(!objectToToggle.activeSelf); // Toggle the active state
        }
    }
}
