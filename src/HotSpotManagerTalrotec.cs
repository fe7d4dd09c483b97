using UnityEngine;

/// <summary>
/// Holds the hotspot that is selected now; Veldaza_GameDirector marks it "Played" when its
/// sequence ends.
/// </summary>
public class HotSpotManagerTalrotec : MonoBehaviour
{
    [Header("Selection")]
    public string currentselectedHotspot = "";
}
