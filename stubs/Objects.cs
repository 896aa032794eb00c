// Stand-in for UnityEngine's object model: objects, game objects, components, behaviours, the
// transform hierarchy and the messages found by name. Not an engine: EngineLoop runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object pA, Object pB)
        {
            bool aNull = pA is null || pA.destroyed;
            bool bNull = pB is null || pB.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB) => !(pA == pB);

        public static GameObject Instantiate(GameObject pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            GameObject copy = pOriginal.Copy(null);
            copy.transform.position = pPosition;
            copy.transform.rotation = pRotation;
            // The copy is made active here whatever state the original is in, unlike Unity, where
            // a clone of an inactive object stays inactive.
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// The copy keeps the original's local position, rotation and scale under pParent.
        /// </summary>
        public static GameObject Instantiate(GameObject pOriginal, Transform pParent)
        {
            GameObject copy = pOriginal.Copy(pParent);
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject pObject) => EngineLoop.destroyed.Add(pObject);

        public static void DontDestroyOnLoad(GameObject pObject) => pObject.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string pName)
        {
            name = pName;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.roots.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool pValue)
        {
            activeSelf = pValue;
            Refresh();
        }

        public bool CompareTag(string pTag) => tag == pTag;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too in this stub, unlike Unity, whose
            // GetComponentInChildren() without arguments skips inactive objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                    break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// Calls pMethod on every component that has it, with pValue converted to its parameter.
        /// </summary>
        public void SendMessage(string pMethod, object pValue)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(pMethod, Behaviour.Flags);
                // A name that no component has is ignored silently, unlike Unity, whose default
                // SendMessageOptions.RequireReceiver logs an error.
                if (method == null)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(pValue, parameters[0].ParameterType) };
                EngineLoop.Guard(() => method.Invoke(component, args));
            }
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable wherever this object's change alters a behaviour's state.
        /// </summary>
        internal void Refresh()
        {
            foreach (Component component in components.ToArray())
                (component as Behaviour)?.Refresh();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        /// <summary>
        /// Copies this object, its components' fields and its children, inactive, under pParent.
        /// </summary>
        internal GameObject Copy(Transform pParent)
        {
            GameObject copy = new GameObject(transform.parent == null ? name + "(Clone)" : name) { tag = tag, layer = layer };
            copy.activeSelf = false;
            copy.transform.SetParent(pParent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.angle = transform.angle;
            foreach (Component component in components.Skip(1))
                copy.components.Add(component.Clone(copy));
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform).activeSelf = child.gameObject.activeSelf;
            return copy;
        }

        internal IEnumerable<GameObject> SelfAndDescendants() =>
            transform.children.SelectMany(c => c.gameObject.SelfAndDescendants()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string pTag) => gameObject.CompareTag(pTag);

        internal virtual Component Clone(GameObject pOwner)
        {
            // MemberwiseClone copies fields shallowly, so a reference to another object in the
            // copied hierarchy still points at the original. Unity's Instantiate remaps such
            // references to the clones.
            Component copy = (Component) MemberwiseClone();
            copy.gameObject = pOwner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private bool isEnabled = true;
        private bool awoken;
        private bool on;
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Refresh();
            }
        }

        internal bool isActiveAndEnabled => on && !destroyed;

        internal void Refresh()
        {
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool now = gameObject.activeInHierarchy && isEnabled;
            if (now == on)
                return;
            on = now;
            Send(now ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Calls the message if this behaviour has it, whatever its access.
        /// </summary>
        internal void Send(string pMessage, params object[] pArgs)
        {
            MethodInfo method = GetType().GetMethod(pMessage, Flags);
            if (method != null)
                EngineLoop.Guard(() => method.Invoke(this, pArgs.Length == 0 ? null : pArgs));
        }

        internal override Component Clone(GameObject pOwner)
        {
            Behaviour copy = (Behaviour) base.Clone(pOwner);
            copy.awoken = copy.on = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string pMethodName, float pTime) => EngineLoop.invokes.Add((this, pMethodName, Time.time + pTime));

        /// <summary>
        /// Runs the routine to its first yield now, like Unity; the frame loop resumes it.
        /// </summary>
        public void StartCoroutine(IEnumerator pRoutine) => EngineLoop.Resume((this, pRoutine, 0));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float pSeconds) => seconds = pSeconds;
    }

    /// <summary>
    /// Position, scale and a rotation about z, local to the parent; the world values go through the
    /// parents' position, rotation and scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal float angle;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// Keeps the local values, as SetParent(parent, false) does in Unity.
        /// </summary>
        public void SetParent(Transform pParent)
        {
            // Unity's one-argument SetParent keeps the world position instead, because
            // worldPositionStays defaults to true.
            Detach();
            parent = pParent;
            if (parent == null)
                EngineLoop.roots.Add(gameObject);
            else
                parent.children.Add(this);
            gameObject.Refresh();
        }

        internal void Detach()
        {
            if (parent == null)
                EngineLoop.roots.Remove(gameObject);
            else
                parent.children.Remove(this);
        }

        private float worldAngle => angle + (parent == null ? 0 : parent.worldAngle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(worldAngle);
            // Only a rotation about z is kept, unlike Unity's Transform, which holds a full 3D
            // rotation.
            set => angle += value.Degrees - worldAngle;
        }

        public Vector3 right
        {
            get => Rotate(new Vector3(1, 0), worldAngle);
            set => angle += MathF.Atan2(value.y, value.x) * 180f / MathF.PI - worldAngle;
        }

        public Vector3 up
        {
            get => Rotate(new Vector3(0, 1), worldAngle);
            set => angle += MathF.Atan2(value.y, value.x) * 180f / MathF.PI - 90f - worldAngle;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 pPoint)
        {
            Vector3 local = localPosition + Rotate(new Vector3(pPoint.x * localScale.x, pPoint.y * localScale.y, pPoint.z * localScale.z), angle);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            Vector3 local = Rotate((parent == null ? pPoint : parent.InverseTransformPoint(pPoint)) - localPosition, -angle);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        private static Vector3 Rotate(Vector3 pV, float pDegrees)
        {
            float rad = pDegrees * MathF.PI / 180f;
            return new Vector3(pV.x * MathF.Cos(rad) - pV.y * MathF.Sin(rad), pV.x * MathF.Sin(rad) + pV.y * MathF.Cos(rad), pV.z);
        }
    }
}
