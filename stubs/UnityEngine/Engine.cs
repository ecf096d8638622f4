/*
 * Stand-in for the Unity engine: the player loop (Start, FixedUpdate with the physics step,
 * Update, coroutines, LateUpdate, OnGUI, then destruction and level loading at the end of the
 * frame), Time, Input and Application. Time advances only when the host runs a frame: there is no
 * wall clock, window, device input or scene file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(Object obj, double at)> timedDestroy = new List<(Object, double)>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static readonly List<string> levelsLoaded = new List<string>();
        internal static string levelRequested;
        internal static bool quitRequested;
        internal static bool inFrame;
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static List<T> All<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed && c.go.activeInHierarchy).ToList();
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo found;
            if (messageCache.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return messageCache[(type, name)] = found;
        }

        /// <summary>Calls a message by name; returns false when the behaviour has no such method.</summary>
        internal static bool Call(MonoBehaviour behaviour, string name, object value = null)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name);
            if (method == null) return false;
            try
            {
                object result = method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator) StartCoroutine(behaviour, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        /// <summary>A script's exception: thrown at once outside a frame, else logged and thrown when the frame ends.</summary>
        internal static void Report(Exception e)
        {
            // Unity logs a script's exception and carries on; here the frame finishes and then
            // throws the first one, so any later errors of that frame are only printed.
            if (!inFrame) ExceptionDispatchInfo.Capture(e).Throw();
            Console.WriteLine("Error: " + e);
            errors.Add(e);
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, bool requireReceiver)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.destroyed) received |= Call(behaviour, name, value);
            // With no receiver Unity only logs an error; here it goes through Report, so inside a
            // frame it ends that frame with an exception.
            if (!received && requireReceiver)
                Report(new InvalidOperationException("SendMessage " + name + " has no receiver!"));
        }

        internal static void Awaken(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.isEnabled && behaviour.go.activeInHierarchy && !behaviour.destroyed) Call(behaviour, "OnEnable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(child.go)) yield return g;
        }

        /// <summary>Applies a change to an object's active state or parent and sends Awake, OnEnable and OnDisable as Unity does.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            GameObject[] nodes = Subtree(go).ToArray();
            bool[] before = nodes.Select(n => n.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].activeInHierarchy == before[i]) continue;
                foreach (Component component in nodes[i].components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour == null) continue;
                    if (before[i])
                    {
                        if (behaviour.awoken && behaviour.isEnabled) Call(behaviour, "OnDisable");
                        coroutines.RemoveAll(c => c.owner == behaviour);
                    }
                    else if (!behaviour.awoken) Awaken(behaviour);
                    else if (behaviour.isEnabled) Call(behaviour, "OnEnable");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                more = false;
                Report(e);
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.waitFrame = frameCount;
            var wait = coroutine.routine.Current as WaitForSeconds;
            if (wait != null) coroutine.resumeAt = Time.now + wait.seconds;
        }

        static bool Ready(Coroutine coroutine)
        {
            object current = coroutine.routine.Current;
            if (current is WaitForSeconds) return Time.now >= coroutine.resumeAt - 1e-6;
            if (current is Coroutine) return ((Coroutine)current).done;
            // Any other yielded value, such as an end-of-frame or fixed-update wait, resumes in
            // the next frame after Update, not at the point Unity would use.
            return frameCount > coroutine.waitFrame;
        }

        static void RunStarts()
        {
            for (bool again = true; again; )
            {
                again = false;
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.started || !behaviour.awoken || !Runs(behaviour)) continue;
                    behaviour.started = again = true;
                    Call(behaviour, "Start");
                }
            }
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.isEnabled && behaviour.go.activeInHierarchy;
        }

        static void Broadcast(string name)
        {
            RunStarts();
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                if (behaviour.started && Runs(behaviour)) Call(behaviour, name);
        }

        internal static void Frame()
        {
            inFrame = true;
            frameCount++;
            Time.frameDelta = Math.Min(Time.hostFrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.now += Time.frameDelta;
            Time.realtime += Time.hostFrameTime;
            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                foreach (Rigidbody2D body in All<Rigidbody2D>()) body.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (coroutine.owner.destroyed || !coroutine.owner.go.activeInHierarchy) coroutines.Remove(coroutine);
                else if (Ready(coroutine)) Step(coroutine);
            }
            Broadcast("LateUpdate");
            // OnGUI is called once per frame with no GUI events, while Unity can call it several
            // times a frame, once per event.
            Broadcast("OnGUI");
            foreach (var timed in timedDestroy.Where(d => Time.now >= d.at - 1e-6).ToArray())
            {
                timedDestroy.Remove(timed);
                pendingDestroy.Add(timed.obj);
            }
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            if (levelRequested != null)
            {
                // Loading a level only destroys the root objects that are neither kept nor prefabs
                // and records the name; unlike Unity, nothing of the named scene is built.
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parentTransform == null && !go.keep && !go.prefab) DestroyNow(go);
                levelsLoaded.Add(levelRequested);
                levelRequested = null;
            }
            Input.EndFrame();
            inFrame = false;
            if (errors.Count > 0)
            {
                Exception first = errors[0];
                errors.Clear();
                ExceptionDispatchInfo.Capture(first).Throw();
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var component = (Component)obj;
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.awoken)
                {
                    if (behaviour.isEnabled && behaviour.go.activeInHierarchy) Call(behaviour, "OnDisable");
                    Call(behaviour, "OnDestroy");
                }
                component.destroyed = true;
                component.go.components.Remove(component);
                components.Remove(component);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.go);
            foreach (Component component in go.components.Skip(1).Reverse().ToArray()) DestroyNow(component);
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            go.transform.destroyed = go.destroyed = true;
            components.Remove(go.transform);
            objects.Remove(go);
        }

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObject(source, null, map);
            root.objectName = source.objectName + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) Cloner.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            root.transform.localPositionValue = position;
            root.transform.localRotationValue = rotation;
            ChangeActivation(root, () => root.active = source.active);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.objectName);
            clone.active = parent != null && source.active;
            clone.tagName = source.tagName;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            map[source] = clone;
            map[source.transform] = clone.transform;
            Transform t = clone.transform;
            t.localPositionValue = source.transform.localPositionValue;
            t.localRotationValue = source.transform.localRotationValue;
            t.localScaleValue = source.transform.localScaleValue;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children) CloneObject(child.go, t, map);
            return clone;
        }
    }

    /// <summary>Copies what Unity would serialize: public fields of scripts (arrays, lists and [Serializable] classes deeply), every field of engine components.</summary>
    internal static class Cloner
    {
        internal static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour) ((Behaviour)target).isEnabled = ((Behaviour)source).isEnabled;
            if (source is Transform) return;
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            // Private script fields are not copied even when marked SerializeField, which Unity
            // would copy.
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || (field.IsPublic && !field.IsNotSerialized && !field.IsInitOnly))
                        Copy(field, source, target, map, engineType);
        }

        static void Copy(FieldInfo field, object source, object target, Dictionary<Object, Object> map, bool engineType)
        {
            object value = field.GetValue(source);
            if (value is Delegate) return;
            if (!engineType && value != null && !Serialized(value.GetType())) return;
            field.SetValue(target, CloneValue(value, map));
        }

        static bool Serialized(Type type)
        {
            // Any struct counts as serialized here, while Unity skips custom structs not marked
            // Serializable.
            return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || type.IsSerializable;
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CloneValue(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList || value is IDictionary)
            {
                object copy = Activator.CreateInstance(value.GetType());
                if (value is IList) foreach (object item in (IList)value) ((IList)copy).Add(CloneValue(item, map));
                else foreach (DictionaryEntry entry in (IDictionary)value) ((IDictionary)copy)[entry.Key] = CloneValue(entry.Value, map);
                return copy;
            }
            if (!value.GetType().IsSerializable) return value;
            object clone = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!field.IsNotSerialized) Copy(field, value, clone, map, false);
            return clone;
        }
    }

    public static class Time
    {
        internal static double now;
        internal static double fixedNow;
        internal static double realtime;
        internal static float frameDelta;
        internal static float hostFrameTime = 0.02f;
        internal static bool inFixed;

        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float time { get { return (float)(inFixed ? fixedNow : now); } }
        public static float fixedTime { get { return (float)fixedNow; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        internal static void Reset()
        {
            now = fixedNow = realtime = 0;
            frameDelta = 0;
            hostFrameTime = fixedDeltaTime = 0.02f;
            timeScale = 1f;
            maximumDeltaTime = 1f / 3f;
        }
    }

    /// <summary>
    /// A touch carries only position and phase; fingerId, deltaPosition and Unity's other touch
    /// members are absent.
    /// </summary>
    public struct Touch
    {
        internal Vector2 touchPosition;
        internal TouchPhase touchPhase;

        public Vector2 position { get { return touchPosition; } }
        public TouchPhase phase { get { return touchPhase; } }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly HashSet<string> previousButtons = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static Vector3 mouse;

        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis the host never set gives 0, unlike Unity, which throws for an axis missing
            // from the input settings; set values come back as given, with no smoothing.
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            // An unknown button simply reads as not held here, where Unity would throw.
            return buttons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName) && !previousButtons.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !buttons.Contains(buttonName) && previousButtons.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !previousKeys.Contains(key);
        }

        internal static void EndFrame()
        {
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
            previousButtons.Clear();
            previousButtons.UnionWith(buttons);
        }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            touches.Clear();
            mouse = Vector3.zero;
            EndFrame();
        }
    }

    public static class Application
    {
        internal static string dataFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");

        public static string dataPath { get { return dataFolder; } }

        public static void LoadLevel(string name)
        {
            Engine.levelRequested = name;
        }

        public static void Quit()
        {
            // Only a flag is set; frames keep running until the host checks QuitAsked.
            Engine.quitRequested = true;
        }
    }
}
