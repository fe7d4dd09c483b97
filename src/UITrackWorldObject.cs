using UnityEngine;

/// <summary>
/// A hotspot's UI that follows one feature of the shoe. While shown and not yet selected, it is
/// selected once the feature has stayed within selectDistance of the main camera for holdTime.
/// </summary>
public class UITrackWorldObject : MonoBehaviour
{
    [Header("Tracking")]
    public Transform worldObject;          // The feature on the shoe this UI follows
    public float selectDistance = 1.5f;    // How near the camera the feature must come
    public float holdTime = 1f;            // How long it must stay there

    [Header("State")]
    public bool guideMode = true;
    public bool hasSelected = false;

    private float heldTime;
    private bool shown;

    private void Update()
    {
        if (!shown || hasSelected || worldObject == null || Camera.main == null)
        {
            return;
        }

        if (Vector3.Distance(worldObject.position, Camera.main.transform.position) <= selectDistance)
        {
            heldTime += Time.deltaTime;
            if (heldTime >= holdTime)
            {
                hasSelected = true;
            }
        }
        else
        {
            heldTime = 0f;
        }
    }

    public void FadeIn()
    {
        shown = true;
        GetComponent<Animator>().SetTrigger("FadeIn");
    }

    public void FadeOut()
    {
        shown = false;
        GetComponent<Animator>().SetTrigger("FadeOut");
    }

    public void ResetState()
    {
        heldTime = 0f;
        hasSelected = false;
    }
}
