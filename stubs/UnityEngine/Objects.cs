/*
 * Stand-in for the Unity engine: the object model. GameObjects with their Transform and
 * components, Unity's null for destroyed objects, messages found by name, coroutines, and
 * Instantiate cloning a whole hierarchy. It does not read scenes or prefab assets (the host
 * builds them in code), serialize anything, or run in an editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName = "";

        public string name
        {
            get { return this is Component ? ((Component)this).go.objectName : objectName; }
            set { if (this is Component) ((Component)this).go.objectName = value; else objectName = value; }
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.pendingDestroy.Add(obj);
        }

        /// <summary>Destroys the object at the end of the frame in which t seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Engine.timedDestroy.Add((obj, Time.now + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).go : (GameObject)obj;
            go.transform.Root.go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return (T)(Object)Engine.objects.FirstOrDefault(g => g.activeInHierarchy);
            return Engine.components.OfType<T>().FirstOrDefault(c => ((Component)(Object)c).go.activeInHierarchy);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        internal bool keep;
        internal string tagName = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject(string name)
        {
            objectName = name;
            Engine.objects.Add(this);
            AddInternal(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        /// <summary>
        /// The setter stores any string in this stub. Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        /// <summary>Live (not a prefab, not destroyed) and active with all its parents.</summary>
        internal bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                Transform parent = transform.parentTransform;
                return parent == null ? !prefab : parent.go.activeInHierarchy;
            }
        }

        /// <summary>Active with all its parents, counting a prefab's own flags (for queries on prefabs).</summary>
        internal bool activeChain
        {
            get { return active && (transform.parentTransform == null || transform.parentTransform.go.activeChain); }
        }

        public void SetActive(bool value)
        {
            if (active != value) Engine.ChangeActivation(this, () => active = value);
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components) if (c is T && !c.destroyed) return (T)c;
            return null;
        }

        internal Component GetComponentByName(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        internal T[] GetComponentsInternal<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        internal T[] GetComponentsInChildrenInternal<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeChain) Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.active) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.go, found, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddInternal(typeof(T));
        }

        internal Component AddInternal(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(c => require.requiredComponent.IsInstanceOfType(c))) AddInternal(require.requiredComponent);
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = this;
            components.Add(component);
            Engine.components.Add(component);
            if (activeInHierarchy) Engine.Awaken(component);
            return component;
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(this, methodName, null, false, true);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return go.GetComponentByName(type);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return go.GetComponentsInternal<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return go.GetComponentsInChildrenInternal<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return go.GetComponentsInChildrenInternal<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(go, methodName, null, false, true);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.Send(go, methodName, value, true, true);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.Send(go, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.awoken && go.activeInHierarchy)
                    Engine.Call(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int waitFrame;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public int childCount { get { return children.Count; } }

        internal Transform Root { get { return parentTransform == null ? this : parentTransform.Root; } }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : Quaternion.Multiply(parentTransform.rotation, localRotationValue); }
            set { localRotationValue = parentTransform == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            // This stub turns world forward toward value along the shortest arc, which can leave
            // the object rolled about its forward axis. A value opposite to world forward becomes
            // a half turn about world up. Unity's setter uses Quaternion.LookRotation, which keeps
            // the object's up toward world up.
            set
            {
                Vector3 axis = Vector3.Cross(Vector3.forward, value);
                float angle = Vector3.Angle(Vector3.forward, value);
                rotation = axis.magnitude < 1e-6f ? Quaternion.AngleAxis(angle, Vector3.up) : Quaternion.AngleAxis(angle, axis / axis.magnitude);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform == value) return;
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                Engine.ChangeActivation(go, () =>
                {
                    if (parentTransform != null) parentTransform.children.Remove(this);
                    parentTransform = value;
                    if (value != null) value.children.Add(this);
                });
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return rotation * new Vector3(x, y, z);
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.go.objectName == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }
}
