/*
 * Sends the inspector value of intensity, 0 to 255, through Uduino on every frame.
 */
using UnityEngine;
using Uduino;
public class SendLedIntensity : MonoBehaviour
{
    [Range(0, 255)] public int intensity;

    void Update()
    {
        UduinoManager.Instance.sendCommand("ledIntensity", "SetLight", intensity);
    }
}
