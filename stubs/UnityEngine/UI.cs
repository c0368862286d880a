// Stand-in for the Unity engine's UI, events, event system, navigation agent, the Standard Assets
// third-person character and Android bridge classes: plain C#, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
        internal override UnityEventBase Copy() { return new UnityEvent { listeners = new List<UnityAction>(listeners) }; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
        internal override UnityEventBase Copy() { return new UnityEvent<T0> { listeners = new List<UnityAction<T0>>(listeners) }; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
        public float maxValue = 1;
    }

    public class InputField : MonoBehaviour
    {
        public Text textComponent;
        private string content = "";

        public string text
        {
            get { return content; }
            set
            {
                content = value;
                if (textComponent != null) textComponent.text = value;
            }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth;
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int selected;

        /// <summary>
        /// Unlike Unity's Dropdown, which clamps the index to the option range and skips the
        /// callback when the value is unchanged, this setter stores any index as given and always
        /// invokes onValueChanged. The caption changes only for an index inside options.
        /// </summary>
        public int value
        {
            get { return selected; }
            set
            {
                selected = value;
                if (captionText != null && value >= 0 && value < options.Count) captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() { options.Clear(); }

        public void AddOptions(List<string> texts) { foreach (string t in texts) options.Add(new OptionData { text = t }); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>The host draws no UI, so the pointer is never over a UI element.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight onto its destination: no path, nothing pending, no velocity.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float stoppingDistance;
        public bool updateRotation = true;

        public float remainingDistance { get { return 0; } }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return false; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 desiredVelocity { get { return Vector3.zero; } }

        public bool SetDestination(Vector3 target)
        {
            transform.position = target;
            return true;
        }
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    using UnityEngine;

    public class ThirdPersonCharacter : MonoBehaviour
    {
        /// <summary>
        /// Unity's Standard Assets character drives an animator and a rigidbody and uses crouch and
        /// jump. This stub ignores both flags and only shifts the transform by move times the frame
        /// time.
        /// </summary>
        public void Move(Vector3 move, bool crouch, bool jump) { transform.position += move * Time.deltaTime; }
    }
}

namespace UnityEngine
{
    /// <summary>The Java bridge exists only on the device: elsewhere its constructors throw.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android) throw new Exception("Java classes are only available on Android (" + className + ")");
            throw new NotSupportedException("no Android device is attached (" + className + ")");
        }

        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(methodName); }
        public void Call(string methodName, params object[] args) { throw new NotSupportedException(methodName); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException(methodName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
