using UnityEngine;
using Uduino;

public class UduinoShortCall : MonoBehaviour
{
    UduinoManager u;

	public int sensorOne;

	
    void Update()
    {
	    // The reply must be a plain integer string, because int.Parse throws on anything else.
	    UduinoManager.Instance.Read("mySensor", (data) => {
		    sensorOne = int.Parse(data);
	    });
	}
}
