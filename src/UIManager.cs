/*
 * Shows the device connection state: connected sets the indicator green with a connected message,
 * and disconnted sets it red with a not-found message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Image connectionStatus;
    public Text statusMessage;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void connected()
    {
        connectionStatus.color = Color.green;
        statusMessage.text = "Device is conntect";
    }

    public void disconnted()
    {
        connectionStatus.color = Color.red;
        statusMessage.text = "No Device Dected";
    }
}
