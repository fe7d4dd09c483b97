/*
 * Public handlers that log received messages, board connections and disconnections, each with the
 * board's name.
 */
using UnityEngine;
using Uduino;
using System.Linq;


public class UduinoEventsReceiver : MonoBehaviour
{

    public void DataReceived(string message, UduinoDevice device)
    {
        // The message is quoted in the log so empty or whitespace messages stay visible.
        Debug.Log("Event: Message :\"" + message + "\" , received from board " + device.name);
    }

    public void BoardConnected(UduinoDevice device)
    {
        Debug.Log("Event: Board " + device.name + " connected");
    }

    public void BoardDisconnected(UduinoDevice device)
    {
        Debug.Log("Event: Board " + device.name + " disconnected.");
    }

}
