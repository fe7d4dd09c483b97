/*
 * Subscribes to incoming data, which it logs, then sends the three values under "command" every
 * 0.1 seconds in an endless coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using Uduino;
using System;
using System.Collections;


public class SendCommandToArduino : MonoBehaviour
{

    /// <summary>
    /// Values are read on each send, so Inspector edits take effect within 0.1 seconds.
    /// </summary>
    [Range(0, 255)]
    public int val1 = 150;
    [Range(0, 255)]
    public int val2 = 50;
    [Range(0, 255)]
    public int val3 = 255;

    void Start()
    {
        UduinoManager.Instance.OnDataReceived += ReceviedData;
        StartCoroutine(Loop());

    }

    IEnumerator Loop()
    {
        while (true)
        {
            UduinoManager.Instance.sendCommand("command", val1, val2, val3);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ReceviedData(string data, UduinoDevice device)
    {
        Debug.Log(data);
    }
}
