using UnityEngine;
using UnityEngine.UI;
using Uduino;

public class EncoderLibrary : MonoBehaviour
{
    public Slider slider;

    void Start()
    {
        UduinoManager.Instance.alwaysRead = true;
        UduinoManager.Instance.SetReadCallback(ReadEncoder);
    }

    void ReadEncoder(string data)
    {
        // A line that is not a plain integer, such as a partial one, leaves the slider as it is.
        if (int.TryParse(data, out int value)) slider.value = value;
    }
}
