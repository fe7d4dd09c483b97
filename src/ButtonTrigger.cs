/*
 * Turns lines read from the board into a press animation: "1" colours the button red and lowers
 * it, "0" colours it green and raises it, and any other line is ignored.
 */
using UnityEngine;
using Uduino;

public class ButtonTrigger : MonoBehaviour
{
    public GameObject button;
    private UduinoManager u;
    void Awake()
    {
        UduinoManager.Instance.OnDataReceived += OnDataReceived;
        UduinoManager.Instance.alwaysRead = true;
    }

    void OnDataReceived(string data, UduinoDevice deviceName)
    {
        if (data == "1")
        {
            PressedDown();
        }
        else if (data == "0")
        {
            PressedUp();
        }
    }

    void PressedDown()
    {
        button.GetComponent<Renderer>().material.color = Color.red;
        // Moves a tenth of a unit relative to the current position, in the button's own local
        // space.
        button.transform.Translate(Vector3.down / 10);
    }

    void PressedUp()
    {
        button.GetComponent<Renderer>().material.color = Color.green;
        button.transform.Translate(Vector3.up / 10);
    }
}
