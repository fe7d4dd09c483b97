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
        // int.Parse throws on any line that is not a plain integer.
        slider.value = int.Parse(data);
    }
}
