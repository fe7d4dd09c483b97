// Replacement for the Uduino library (its manager, pin and state types) and a stand-in for the
// Arduino board: each write goes to every connected board as one text message, and reads are
// answered from the values that the host sets on a board.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Uduino
{
    public enum PinMode
    {
        Input,
        Output,
        PWM,
        Servo
    }

    public enum State
    {
        LOW,
        HIGH
    }

    // Numbered as on an Arduino Uno, where A0 follows digital pin 13.
    public enum AnalogPin
    {
        A0 = 14
    }

    // The board: keeps what the messages set and answers from the inputs that the host sets.
    public class UduinoDevice
    {
        public string name;
        public readonly Dictionary<int, PinMode> pinModes = new Dictionary<int, PinMode>();
        public readonly Dictionary<int, int> pinValues = new Dictionary<int, int>();
        public readonly Dictionary<string, string[]> commands = new Dictionary<string, string[]>();
        public int messagesReceived;

        // Inputs, set by the host: analog pin readings and named values such as "mySensor".
        public readonly Dictionary<int, int> analogInputs = new Dictionary<int, int>();
        public readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal readonly Queue<string> lines = new Queue<string>();

        public UduinoDevice(string name)
        {
            this.name = name;
        }

        // A line that the board sends by itself.
        public void SendLine(string line)
        {
            lines.Enqueue(line);
        }

        // One message; a bundle holds several, separated by ';'.
        internal void Receive(string message)
        {
            messagesReceived++;
            foreach (string part in message.Split(';'))
            {
                string[] words = part.Split(' ');
                string[] args = words.Skip(1).ToArray();
                switch (words[0])
                {
                    case "pinMode":
                        pinModes[int.Parse(args[0])] = (PinMode)int.Parse(args[1]);
                        break;
                    case "digitalWrite":
                    case "analogWrite":
                        pinValues[int.Parse(args[0])] = int.Parse(args[1]);
                        break;
                    default:
                        commands[words[0]] = args;
                        break;
                }
            }
        }
    }

    public class UduinoManager : MonoBehaviour
    {
        public delegate void DataReceivedEvent(string data, UduinoDevice device);

        public static UduinoManager Instance { get; private set; }

        public bool alwaysRead = true;
        public event DataReceivedEvent OnDataReceived;
        public event System.Action<UduinoDevice> OnBoardConnected;
        public event System.Action<UduinoDevice> OnBoardDisconnected;

        private readonly List<UduinoDevice> boards = new List<UduinoDevice>();
        private readonly Dictionary<string, List<string>> bundles = new Dictionary<string, List<string>>();
        private readonly List<(UduinoDevice board, string name, System.Action<string> callback)> reads = new List<(UduinoDevice, string, System.Action<string>)>();
        private System.Action<string> readCallback;

        void Awake()
        {
            Instance = this;
        }

        // Stands for finding a board on a serial port.
        public void Connect(UduinoDevice board)
        {
            boards.Add(board);
            OnBoardConnected?.Invoke(board);
        }

        public void Disconnect(UduinoDevice board)
        {
            boards.Remove(board);
            OnBoardDisconnected?.Invoke(board);
        }

        public UduinoDevice GetBoard(string name)
        {
            return boards.FirstOrDefault(b => b.name == name);
        }

        public void pinMode(int pin, PinMode mode)
        {
            Send("pinMode " + pin + " " + (int)mode, null);
        }

        public void pinMode(AnalogPin pin, PinMode mode)
        {
            pinMode((int)pin, mode);
        }

        public void digitalWrite(int pin, State state, string bundle = null)
        {
            Send("digitalWrite " + pin + " " + (int)state, bundle);
        }

        public void analogWrite(int pin, int value)
        {
            Send("analogWrite " + pin + " " + value, null);
        }

        public void sendCommand(string name, params object[] args)
        {
            Send(string.Join(" ", new object[] { name }.Concat(args).Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture))), null);
        }

        // Sends the bundle's waiting messages as one message.
        public void SendBundle(string name)
        {
            if (bundles.TryGetValue(name, out List<string> waiting) && waiting.Count > 0)
            {
                bundles.Remove(name);
                Send(string.Join(";", waiting), null);
            }
        }

        // The first board's reading of that pin.
        public int analogRead(AnalogPin pin)
        {
            UduinoDevice board = boards.FirstOrDefault();
            return board != null && board.analogInputs.TryGetValue((int)pin, out int value) ? value : 0;
        }

        // Asks that board (every board when null); the answer reaches OnDataReceived in the next Update.
        public void Read(UduinoDevice board, string name)
        {
            reads.Add((board, name, null));
        }

        public void Read(string name, System.Action<string> callback)
        {
            reads.Add((null, name, callback));
        }

        public void SetReadCallback(System.Action<string> callback)
        {
            readCallback = callback;
        }

        private void Send(string message, string bundle)
        {
            if (bundle != null)
            {
                if (!bundles.ContainsKey(bundle))
                    bundles[bundle] = new List<string>();
                bundles[bundle].Add(message);
                return;
            }
            foreach (UduinoDevice board in boards)
                board.Receive(message);
        }

        void Update()
        {
            var asked = reads.ToList();
            reads.Clear();
            foreach (var read in asked)
            {
                foreach (UduinoDevice board in boards.Where(b => read.board == null || b == read.board))
                {
                    if (!board.values.TryGetValue(read.name, out string answer))
                        continue;
                    if (read.callback != null)
                        read.callback(answer);
                    else
                        OnDataReceived?.Invoke(answer, board);
                }
            }

            if (!alwaysRead)
                return;
            foreach (UduinoDevice board in boards.ToList())
            {
                while (board.lines.Count > 0)
                {
                    string line = board.lines.Dequeue();
                    readCallback?.Invoke(line);
                    OnDataReceived?.Invoke(line, board);
                }
            }
        }
    }
}
