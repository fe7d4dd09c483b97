/*
 * Moves this object along one screen axis from an IMU rotation angle each frame. Update copies the
 * absolute Y and X rotations into the debug fields. Then, if a track target is set, it subtracts
 * the offset, maps 360 degrees onto rectSize and places this object at the negated, rounded
 * result.
 */
using UnityEngine;

public class DegreeTracker : MonoBehaviour
{
    [Header("Components")]
    public Transform trackTarget;
    public RectTransform rectContainer;
    public RectTransform rectTrack;
    public ReceiveIMUValues imuReceiver;
    public enum Axis
    {
        HORIZONTAL,
        VERTICAL
    };
    public Axis useAxis;

    [Header("Options")]
    public float rectSize = 1920f;
    public float valOffset = 180f;

    [Header("Debug")]
    public float valHZ;
    public float valVT;

    float ScaleValueUp(float v, float from, float to)
    {
        const float low1 = 0f;
        float high1 = from;
        const float low2 = 0;
        float high2 = to;

        var output = (high2 - low2) * (v - low1) / (high1 - low1) + low2;

        return output;
    }


    float ScaleValueDown(float value, float valueMin, float valueMax, float scaledMin, float scaledMax)
    {
        return ((scaledMax - scaledMin) * (value - valueMin) / (valueMax - valueMin)) + scaledMin;
    }


    // Update is called once per frame
    void Update()
    {
        valHZ = Mathf.Abs(imuReceiver.RawRotation.y);

        valVT = Mathf.Abs(imuReceiver.RawRotation.x);

        // Debug values still update when no target is assigned; only the movement is skipped.
        if (trackTarget == null)
        {
            return;
        }

        if (useAxis == Axis.HORIZONTAL)
        {
            // Example: valHZ 270 with offset 180 gives 90, and 90 * 1920 / 360 = 480, so x becomes
            // -480.
            float scaleVal = Mathf.Round(ScaleValueUp(valHZ - valOffset, 360, rectSize));

            transform.position = new Vector2(-scaleVal, this.transform.position.y);
        }
        else if (useAxis == Axis.VERTICAL)
        {
            float scaleVal = Mathf.Round(ScaleValueUp(valVT - valOffset, 360, rectSize));
            transform.position = new Vector2(this.transform.position.x, -scaleVal);
        }
    }

}
