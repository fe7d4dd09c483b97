using System.Globalization;
using UnityEngine;
using Uduino;

/// <summary>
/// Takes the IMU's rotation in degrees from the board's "x/y/z" lines; other lines are ignored.
/// </summary>
public class ReceiveIMUValues : MonoBehaviour
{
    [Header("Debug")]
    public Vector3 RawRotation;

    private void Awake()
    {
        // UduinoManager.Instance must exist by this Awake, as for ButtonTrigger.
        UduinoManager.Instance.OnDataReceived += OnDataReceived;
        UduinoManager.Instance.alwaysRead = true;
    }

    private void OnDataReceived(string data, UduinoDevice device)
    {
        string[] values = data.Split('/');
        float x, y, z;
        if (values.Length == 3 &&
            float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
            float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) &&
            float.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        {
            RawRotation = new Vector3(x, y, z);
        }
    }
}
