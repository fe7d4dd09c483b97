/*
 * Blinks a digital pin forever: Start sets the pin to output and launches a coroutine that
 * alternates HIGH and LOW.
 */
using UnityEngine;
using System.Collections.Generic;
using Uduino;
using System;
using System.Collections;

public class BlinkLed : MonoBehaviour
{
    UduinoManager u;
    public int blinkPin = 13;
    [Range(0, 5)]
    public float blinkSpeed = 1f;

    void Start()
    {
        UduinoManager.Instance.pinMode(blinkPin, PinMode.Output);
        StartCoroutine(BlinkLoop());
    }

    IEnumerator BlinkLoop()
    {
        while (true)
        {
            UduinoManager.Instance.digitalWrite(blinkPin, State.HIGH);
            // blinkSpeed is the time spent in each state, so one full blink lasts twice its value.
            yield return new WaitForSeconds(blinkSpeed);
            UduinoManager.Instance.digitalWrite(blinkPin, State.LOW);
            yield return new WaitForSeconds(blinkSpeed);
        }
    }
}
