// Stand-in for Unity's engine: UI events, the UI and TextMeshPro components that the scripts use,
// and Visual Scripting's scene variables.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent<T>
    {
        private readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();

        public void AddListener(UnityAction<T> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T arg)
        {
            foreach (UnityAction<T> listener in listeners.ToList())
                listener(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Dropdown : Component
    {
        private int current;

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        // Clamps to the options and calls onValueChanged only on a change.
        public int value
        {
            get { return current; }
            set
            {
                if (options.Count == 0)
                    return;
                int clamped = System.Math.Clamp(value, 0, options.Count - 1);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
        }

        /// <summary>
        /// Empty here, since there is no caption; Unity updates the caption text and image to show
        /// the chosen option.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }

    public class Toggle : Component
    {
        private bool on;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                    return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Component
    {
        /// <summary>
        /// Any value is kept as given here; Unity's Slider clamps it to its minValue..maxValue
        /// range and raises onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
    }

    public class Text : Component
    {
        public string text { get; set; } = "";
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Component
    {
        // -1 means nothing chosen.
        public int value { get; set; }
    }
}

namespace Unity.VisualScripting
{
    // The variables of the active scene, set by the scene's builder.
    public static class Variables
    {
        public static VariableDeclarations ActiveScene => new VariableDeclarations(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
    }

    public class VariableDeclarations
    {
        private readonly UnityEngine.SceneManagement.Scene scene;

        internal VariableDeclarations(UnityEngine.SceneManagement.Scene scene)
        {
            this.scene = scene;
        }

        public T Get<T>(string variable)
        {
            return (T)scene.variables[variable];
        }

        public void Set(string variable, object value)
        {
            scene.variables[variable] = value;
        }
    }
}
