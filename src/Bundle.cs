using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Uduino;

/// <summary>
/// Blinks the LEDs on pins 2 to 10 once a second, using Uduino bundles.
/// </summary>
public class Bundle : MonoBehaviour
{
    private UduinoManager u;

    // Start is called before the first frame update
    void Start()
    {
        u = UduinoManager.Instance;
        // Set pins 2-12 as output
        for (int i = 2; i <= 12; i++)
        {
            u.pinMode(i, PinMode.Output);
        }

        // Start the loop to blink LEDs
        StartCoroutine(BlinkAllLoop());
    }

    private IEnumerator BlinkAllLoop()
    {
        while (true)
        {
            // Turn on all LEDs
            for (int i = 2; i <= 10; i++)
            {
                // Writes tagged "LedOn" are queued and sent together by SendBundle as one message
                // instead of nine.
                u.digitalWrite(i, State.HIGH, "LedOn");
            }

            // Send bundled commands for turning on LEDs
            u.SendBundle("LedOn");

            yield return new WaitForSeconds(1); // Wait for 1 second

            // Turn off all LEDs
            for (int i = 2; i <= 10; i++)
            {
                u.digitalWrite(i, State.LOW, "LedOff");
            }

            // Send bundled commands for turning off LEDs
            u.SendBundle("LedOff");

            yield return new WaitForSeconds(1); // Wait for 1 second
        }
    }
}
