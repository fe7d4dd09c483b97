/*
 * Sends the angle as an "R" command only on frames where it differs from the last sent value; no
 * pin mode is set here.
 */
using UnityEngine;
using Uduino;
using System;

public class ServoOptimized : MonoBehaviour
{

    [Range(0, 180)]
    public int servoAngle;
    int prevServoAngle;

    private void Update()
    {
        OptimizedWrite();
    }

    void OptimizedWrite()
    {
        if (servoAngle != prevServoAngle)
        {
            UduinoManager.Instance.sendCommand("R", servoAngle);
            prevServoAngle = servoAngle;
        }
    }
}
