using UnityEngine;

/// <summary>
/// A hotspot over one feature of the shoe; its own Animator shows whether it is spawned,
/// highlighted or selected.
/// </summary>
public class HotSpot : MonoBehaviour
{
    [Header("Hotspot")]
    public string hotspotID;
    public Transform targetWorldObject; // The feature on the shoe this hotspot marks

    [Header("State")]
    public bool isSpawned = false;

    public void SetSpawn(bool value)
    {
        isSpawned = value;
        GetComponent<Animator>().SetBool("Spawn", value);
    }

    public void SetHighlight(bool value)
    {
        GetComponent<Animator>().SetBool("Highlight", value);
    }

    public void SetSelected(bool value)
    {
        GetComponent<Animator>().SetBool("Selected", value);
    }
}
