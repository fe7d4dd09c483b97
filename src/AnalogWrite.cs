/*
 * Sets the pin to PWM once, then writes the brightness value to it every frame.
 */
using UnityEngine;
using Uduino;
using System;

public class AnalogWrite : MonoBehaviour
{
	public int pin = 11;
	[Range(0, 255)]
	public int brightness;

	void Start()
	{
		UduinoManager.Instance.pinMode(pin, PinMode.PWM);
	}


	void Update()
	{
		UduinoManager.Instance.analogWrite(pin, brightness);
	}
}
