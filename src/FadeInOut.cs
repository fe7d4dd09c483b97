using UnityEngine;
using System.Collections.Generic;
using Uduino;
using System;
using System.Collections;


public class FadeInOut : MonoBehaviour
{ 
    UduinoManager u;

    public int ledPin = 9;		// LED connected to digital pin 9
    int fadeAmount = 5;			// how many points to fade the LED by
    [Range(0, 255)]
    public int brightness = 0;    // how bright the LED is

    void Start()
    {
		UduinoManager.Instance.pinMode(ledPin, PinMode.PWM);
		StartCoroutine(FadeLoop());
	}

	 IEnumerator FadeLoop()
	 {
		 while (true)
		 {
			 UduinoManager.Instance.analogWrite(ledPin, brightness);

			 brightness = brightness + fadeAmount;

			 // Starting from 0 in steps of 5, brightness reaches exactly 255 after 51 steps and
			 // then turns back. A start value set in the Inspector that is not a multiple of 5 can
			 // step past 0 or 255 before the direction flips.
			 if (brightness <= 0 || brightness >= 255)
			 {
				 fadeAmount = -fadeAmount;
			 }
			 yield return new WaitForSeconds(0.01f);
		 }
	}

}
