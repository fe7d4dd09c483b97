/*
 * Drives each Uduino example component against a simulated board from Play.Board, then checks what
 * reached the board or what the component made of lines the board sent back. What reached the
 * board covers pin modes, pin values, named commands and message counts. Each test builds its own
 * scene, adds one component to a new GameObject, advances frames or waited time, and asserts. The
 * last two tests wire UduinoManager events to the component by hand instead of using Play.Board.
 */
using Uduino;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArduinoTests
{
    [Fact]
    public void AnalogWriteSetsPwmAndFollowsTheBrightness()
    {
        var (_, board) = Play.Board();
        AnalogWrite write = new GameObject("Led").AddComponent<AnalogWrite>();
        write.brightness = 100;
        // One frame is enough for pin 11 to be set to PWM with the first value, and the second
        // write shows that later brightness changes are sent on the next frame too.
        Play.Frames(1);
        Assert.Equal(PinMode.PWM, board.pinModes[11]);
        Assert.Equal(100, board.pinValues[11]);
        write.brightness = 200;
        Play.Frames(1);
        Assert.Equal(200, board.pinValues[11]);
    }

    [Fact]
    public void BlinkLedSwitchesThePinEveryBlinkSpeedSeconds()
    {
        var (_, board) = Play.Board();
        new GameObject("Blink").AddComponent<BlinkLed>().blinkSpeed = 0.5f;
        Play.Frames(1);
        Assert.Equal(PinMode.Output, board.pinModes[13]);
        Assert.Equal((int)State.HIGH, board.pinValues[13]);
        // With blinkSpeed 0.5 the pin is still HIGH at 0.45 s, LOW by 0.55 s and HIGH again by
        // 1.05 s, so each switch falls on a 0.5 s boundary.
        Program.Wait(0.45f);
        Assert.Equal((int)State.HIGH, board.pinValues[13]);
        Program.Wait(0.1f);
        Assert.Equal((int)State.LOW, board.pinValues[13]);
        Program.Wait(0.5f);
        Assert.Equal((int)State.HIGH, board.pinValues[13]);
    }

    [Fact]
    public void BundleSwitchesPinsTwoToTenInOneMessageEachSecond()
    {
        var (_, board) = Play.Board();
        new GameObject("Bundle").AddComponent<Bundle>();
        Play.Frames(1);
        // The count after one frame includes everything sent while starting, so only the rise from
        // 12 to 13 after a second is checked, proving that pins 2 to 10 change in a single
        // message; pin 11 is never touched.
        Assert.Equal(12, board.messagesReceived);
        for (int pin = 2; pin <= 10; pin++)
            Assert.Equal((int)State.HIGH, board.pinValues[pin]);
        Assert.False(board.pinValues.ContainsKey(11));
        Program.Wait(1f);
        Assert.Equal(13, board.messagesReceived);
        for (int pin = 2; pin <= 10; pin++)
            Assert.Equal((int)State.LOW, board.pinValues[pin]);
    }

    [Fact]
    public void ButtonTriggerPressesAndReleasesOnTheBoardsLines()
    {
        var (_, board) = Play.Board();
        GameObject button = new GameObject("Button");
        Renderer renderer = button.AddComponent<Renderer>();
        new GameObject("Trigger").AddComponent<ButtonTrigger>().button = button;
        // Line "1" turns the button red and lowers it by 0.1, "0" makes it green at 0 again, and
        // any other line, here "2", leaves the last state; positions are compared to five decimal
        // places.
        board.SendLine("1");
        Play.Frames(1);
        Assert.Equal(Color.red, renderer.material.color);
        Assert.Equal(-0.1f, button.transform.position.y, 5);
        board.SendLine("0");
        Play.Frames(1);
        Assert.Equal(Color.green, renderer.material.color);
        Assert.Equal(0f, button.transform.position.y, 5);
        board.SendLine("2");
        Play.Frames(1);
        Assert.Equal(Color.green, renderer.material.color);
        Assert.Equal(0f, button.transform.position.y, 5);
    }

    [Fact]
    public void EncoderLibrarySetsTheSliderFromEachLineAndSkipsOneThatIsNoNumber()
    {
        var (_, board) = Play.Board();
        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        new GameObject("Encoder").AddComponent<EncoderLibrary>().slider = slider;
        Play.Frames(1);
        board.SendLine("42");
        Play.Frames(1);
        Assert.Equal(42f, slider.value);
        // A line that does not parse as a number must leave the slider at its previous 42.
        board.SendLine("turn");
        Play.Frames(1);
        Assert.Equal(42f, slider.value);
    }

    [Fact]
    public void FadeInOutRisesByFiveAndTurnsBackAt255()
    {
        var (_, board) = Play.Board();
        new GameObject("Fade").AddComponent<FadeInOut>();
        // Two frames give the first step of 5. After 50 more frames the value is 5 + 50 × 5 = 255,
        // and the very next frame goes down to 250 instead of past 255.
        Play.Frames(2);
        Assert.Equal(PinMode.PWM, board.pinModes[9]);
        Assert.Equal(5, board.pinValues[9]);
        Play.Frames(50);
        Assert.Equal(255, board.pinValues[9]);
        Play.Frames(1);
        Assert.Equal(250, board.pinValues[9]);
    }

    [Fact]
    public void ReadSensorLogsTheNamedBoardsValue()
    {
        var (_, board) = Play.Board();
        board.values["mySensor"] = "17";
        new GameObject("Sensor").AddComponent<ReadSensor>();
        Assert.Contains("17", Play.Log(() => Play.Frames(2)));
    }

    [Fact]
    public void ReadWriteWritesASixthOfTheAnalogReading()
    {
        var (_, board) = Play.Board();
        // A0 reads 600, and 600 / 6 = 100 is expected on pin 11 after one frame.
        board.analogInputs[(int)AnalogPin.A0] = 600;
        new GameObject("ReadWrite").AddComponent<ReadWrite>();
        Play.Frames(1);
        Assert.Equal(PinMode.Input, board.pinModes[(int)AnalogPin.A0]);
        Assert.Equal(100, board.pinValues[11]);
    }

    [Fact]
    public void SendCommandToArduinoSendsTheValuesTenTimesASecondAndLogsReplies()
    {
        var (_, board) = Play.Board();
        new GameObject("Command").AddComponent<SendCommandToArduino>();
        Program.Wait(1f);
        Assert.Equal(new[] { "150", "50", "255" }, board.commands["command"]);
        // About ten sends fit in one second; the range 9 to 11 allows for frame timing at the
        // edges of the second.
        Assert.InRange(board.messagesReceived, 9, 11);
        board.SendLine("done");
        Assert.Contains("done", Play.Log(() => Play.Frames(1)));
    }

    [Fact]
    public void SendLedIntensitySendsTheIntensityEachFrame()
    {
        var (_, board) = Play.Board();
        new GameObject("Led").AddComponent<SendLedIntensity>().intensity = 77;
        Play.Frames(3);
        Assert.Equal(new[] { "SetLight", "77" }, board.commands["ledIntensity"]);
        // One message per frame: three frames give three messages, each the SetLight command with
        // 77.
        Assert.Equal(3, board.messagesReceived);
    }

    [Fact]
    public void ServoWritesTheAngleOnlyWhenItChanges()
    {
        var (_, board) = Play.Board();
        Servo servo = new GameObject("Servo").AddComponent<Servo>();
        servo.servoAngle = 90;
        Play.Frames(2);
        Assert.Equal(PinMode.Servo, board.pinModes[9]);
        Assert.Equal(90, board.pinValues[9]);
        Assert.Equal(2, board.messagesReceived);
        // The change from 90 to 45 must add exactly one message, the new write.
        servo.servoAngle = 45;
        Play.Frames(1);
        Assert.Equal(45, board.pinValues[9]);
        Assert.Equal(3, board.messagesReceived);
    }

    [Fact]
    public void ServoOptimizedSendsROnlyWhenTheAngleChanges()
    {
        var (_, board) = Play.Board();
        new GameObject("Servo").AddComponent<ServoOptimized>().servoAngle = 90;
        Play.Frames(2);
        Assert.Equal(new[] { "90" }, board.commands["R"]);
        // Two frames at the same angle produce a single R command carrying 90.
        Assert.Equal(1, board.messagesReceived);
    }

    [Fact]
    public void UduinoShortCallReadsTheSensorIntoSensorOne()
    {
        var (_, board) = Play.Board();
        board.values["mySensor"] = "17";
        UduinoShortCall call = new GameObject("Call").AddComponent<UduinoShortCall>();
        Play.Frames(2);
        // The board's string value "17" must arrive in sensorOne as the integer 17.
        Assert.Equal(17, call.sensorOne);
    }

    [Fact]
    public void UduinoEventsReceiverLogsEachEventWithTheBoardsName()
    {
        Play.EmptyScene();
        UduinoManager manager = new GameObject("Uduino").AddComponent<UduinoManager>();
        UduinoEventsReceiver receiver = new GameObject("Events").AddComponent<UduinoEventsReceiver>();
        manager.OnBoardConnected += receiver.BoardConnected;
        manager.OnBoardDisconnected += receiver.BoardDisconnected;
        manager.OnDataReceived += receiver.DataReceived;
        UduinoDevice board = new UduinoDevice("Nano");
        // Connect, the line and Disconnect all run inside the captured block, so the three handler
        // messages for the board named Nano land in one log.
        string log = Play.Log(() =>
        {
            manager.Connect(board);
            board.SendLine("hi");
            Play.Frames(1);
            manager.Disconnect(board);
        });
        Assert.Contains("Event: Board Nano connected", log);
        Assert.Contains("Event: Message :\"hi\" , received from board Nano", log);
        Assert.Contains("Event: Board Nano disconnected.", log);
    }

    [Fact]
    public void UIManagerShowsTheConnectionStatus()
    {
        Play.EmptyScene();
        UduinoManager manager = new GameObject("Uduino").AddComponent<UduinoManager>();
        UIManager ui = new GameObject("UI").AddComponent<UIManager>();
        ui.connectionStatus = new GameObject("Status").AddComponent<Image>();
        ui.statusMessage = new GameObject("Message").AddComponent<Text>();
        manager.OnBoardConnected += board => ui.connected();
        manager.OnBoardDisconnected += board => ui.disconnted();
        UduinoDevice uno = new UduinoDevice("Uno");
        // Assertions follow Connect and Disconnect without a frame in between, so the handlers
        // must set the image colour and the text at once; the expected strings must match the
        // component's text exactly.
        manager.Connect(uno);
        Assert.Equal(Color.green, ui.connectionStatus.color);
        Assert.Equal("Device is conntect", ui.statusMessage.text);
        manager.Disconnect(uno);
        Assert.Equal(Color.red, ui.connectionStatus.color);
        Assert.Equal("No Device Dected", ui.statusMessage.text);
    }
}
