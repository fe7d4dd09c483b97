using UnityEngine;
using Uduino;

public class UduinoShortCall : MonoBehaviour
{
    UduinoManager u;

	public int sensorOne;

	
    void Update()
    {
	    // A reply that is not a plain integer string leaves sensorOne as it is.
	    UduinoManager.Instance.Read("mySensor", (data) => {
		    if (int.TryParse(data, out int value)) sensorOne = value;
	    });
	}
}
