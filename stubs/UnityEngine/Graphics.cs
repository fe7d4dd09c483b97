// Stand-in for Unity's engine: animators without a state machine (the host calls the state
// behaviours), cameras, renderers, textures decoded with StbImageSharp, and sprites.
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public enum AnimatorControllerParameterType
    {
        Bool,
        Trigger
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    // Keeps its parameters; a trigger stays set, since no transition consumes it.
    public class Animator : Component
    {
        private readonly Dictionary<string, AnimatorControllerParameter> kinds = new Dictionary<string, AnimatorControllerParameter>();
        private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public AnimatorControllerParameter[] parameters => kinds.Values.ToArray();

        public void SetBool(string name, bool value)
        {
            Set(name, value, AnimatorControllerParameterType.Bool);
        }

        public void SetTrigger(string name)
        {
            Set(name, true, AnimatorControllerParameterType.Trigger);
        }

        public bool GetBool(string name)
        {
            // A parameter that was never set reads as false without any message, whereas Unity
            // also logs a warning that the parameter does not exist.
            return values.TryGetValue(name, out bool value) && value;
        }

        // The state behaviours of this animator's controller, which the host adds.
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return behaviours.OfType<T>().FirstOrDefault();
        }

        private void Set(string name, bool value, AnimatorControllerParameterType type)
        {
            if (!kinds.ContainsKey(name))
                kinds[name] = new AnimatorControllerParameter { name = name, type = type };
            values[name] = value;
        }
    }

    public class Camera : Component
    {
        // The first active camera.
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        // Decodes PNG or JPEG and takes its size; false for data it can't decode.
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the decoded size is kept and the pixels are dropped, whereas Unity's
                // LoadImage fills the texture with them.
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // A rect outside the texture gives no sprite, only an error, as in Unity.
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError($"Could not create a sprite ({rect.x}, {rect.y}, {rect.width}, {rect.height}) from a {texture.width}x{texture.height} texture.");
                return null;
            }
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }
}
