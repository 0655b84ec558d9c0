// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI): objects, components
// and the UI components that the plug-in sets. Nothing is drawn; Destroy acts at once.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) { return obj != null && !obj.destroyed; }

        public static void Destroy(Object obj) { DestroyImmediate(obj); }

        // A destroyed object leaves its parent, or its GameObject.
        public static void DestroyImmediate(Object obj)
        {
            // Only this object is marked destroyed, so a GameObject's children and components
            // still test true. Unity destroys the whole hierarchy.
            obj.destroyed = true;
            if (obj is GameObject go) go.transform.SetParent(null, false);
            else ((Component)obj).gameObject.components.Remove((Component)obj);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original);
            copy.transform.SetParent(parent, false);
            return copy;
        }

        private static GameObject Copy(GameObject original)
        {
            // Copies are shallow. The clone keeps the original's name without "(Clone)" and no
            // Awake runs. Fields such as a Button's onClick still point at the original's objects,
            // so a listener added to the copy also fires on the original. Unity remaps references
            // inside the copy and runs Awake.
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.components = new List<Component>();
            foreach (Component component in original.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (component == original.transform) copy.transform = (Transform)clone;
            }
            copy.transform.parent = null;
            copy.transform.children = new List<Transform>();
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        /// <summary>
        /// Sets the flag only, whereas Unity would also call OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // As in the engine, the new component's Awake runs before AddComponent returns.
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive) where T : Component
        {
            // includeInactive is ignored and inactive objects are always searched, whereas Unity
            // skips them when it is false.
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : null;
        }

        // Self first, then depth first; every caller passes includeInactive true.
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) where T : Component
        {
            foreach (Component component in components)
                if (component is T match) found.Add(match);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found);
        }

        public void SendMessage(string methodName)
        {
            // A method that no component has is skipped silently, whereas Unity by default logs an
            // error when a SendMessage has no receiver.
            foreach (Component component in components.ToArray())
                Call(component, methodName);
        }

        private static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Transform parent;
        /// <summary>
        /// Starts at zero, not at Unity's default of one.
        /// </summary>
        public Vector3 localScale;
        internal List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parent != null) this.parent.children.Remove(this);
            this.parent = parent;
            if (parent != null) parent.children.Add(this);
        }

        /// <summary>
        /// A Transform with no parent throws here, whereas Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() { return parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot;
    }

    public struct Color
    {
        public static readonly Color white = new Color(1f, 1f, 1f);

        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public static readonly Vector2 zero = new Vector2(0f, 0f);
        public static readonly Vector2 one = new Vector2(1f, 1f);

        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 one = new Vector3 { x = 1f, y = 1f, z = 1f };

        public float x, y, z;
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public enum TextAnchor
    {
        MiddleLeft
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth, minHeight, preferredWidth, preferredHeight, flexibleWidth, flexibleHeight;
    }

    public class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding;
        public float spacing;
        public TextAnchor childAlignment;
        public bool childControlWidth, childControlHeight, childForceExpandWidth, childForceExpandHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class Selectable : MonoBehaviour
    {
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }

    public class RectMask2D : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public enum MovementType
        {
            Clamped
        }

        public bool horizontal;
        public MovementType movementType;
        public float scrollSensitivity;
        public RectTransform content;
        public RectTransform viewport;
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode
        {
            PreferredSize
        }

        public FitMode verticalFit;
    }
}
