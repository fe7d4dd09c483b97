using UnityEngine;
using Uduino;
using System.Linq;

public class ReadSensor : MonoBehaviour
{
    UduinoManager u;

    private void Awake()
    {
        // Replies to the Read request in Update arrive here, not as a return value.
        UduinoManager.Instance.OnDataReceived += OnDataReceived;
    }

    // use it every time you need it directly
    void Update()
    {
        // The board is looked up by name on every frame.
        UduinoDevice connectedBoard = UduinoManager.Instance.GetBoard("myArduinoName");
        UduinoManager.Instance.Read(connectedBoard,"mySensor");
    }

    // Data received from the arduino, arrived here...
    public void OnDataReceived(string data, UduinoDevice device)
    {
        Debug.Log(data);
    }

    void Read()
    {
    }
}
