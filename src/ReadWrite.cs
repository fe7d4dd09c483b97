/*
 * Each frame reads analog pin A0 and writes the reading divided by six to PWM pin 11, e.g. 600
 * gives 100.
 */
using UnityEngine;
using Uduino;


public class ReadWrite : MonoBehaviour {

	UduinoManager u;
	int readValue;

	void Start () {
		u = UduinoManager.Instance;
		u.pinMode(AnalogPin.A0, PinMode.Input);
		u.pinMode(11, PinMode.PWM);
	}

	void Update () {
		ReadValue();
	}

	void ReadValue() {
		readValue = u.analogRead(AnalogPin.A0);
		u.analogWrite(11, readValue/6);
	}

}
