// Stand-in for UnityEngine's object model (Unity can't be had here): Object with Unity's null
// semantics for destroyed objects, GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform, cloning by Instantiate, messages sent by method name, and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && (object)c.gameObjectRef != null)
                {
                    return c.gameObjectRef.name;
                }
                return objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c.gameObjectRef != null)
                {
                    c.gameObjectRef.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // The clone keeps the original's local pose under the new parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.ScheduleDestroy(obj, 0f);
        }

        // Takes effect at the end of the frame in which t seconds of game time have passed.
        public static void Destroy(Object obj, float t)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        // Keeps the object's root GameObject through level loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObjectRef;
            }
            if ((object)go != null)
            {
                go.transform.root.gameObject.kept = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only the components of each scene object are searched, so
            // FindObjectOfType<GameObject>() gives null in this stub, unlike Unity, which can
            // return a GameObject.
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is T && !c.destroyed)
                    {
                        return (T)(Object)c;
                    }
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // As in FindObjectOfType, only components are matched, so asking for GameObject gives
            // an empty array here, where Unity returns the GameObjects.
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is T && !c.destroyed)
                    {
                        found.Add((T)(Object)c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return (object)gameObjectRef == null ? null : gameObjectRef.transform; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectRef.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectRef.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectRef.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObjectRef.GetComponentInChildren<T>(includeInactive);
        }

        // This object first, then each ancestor; inactive objects are skipped.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; (object)t != null; t = t.parentRef)
            {
                if (t.gameObjectRef.activeInHierarchy)
                {
                    T c = t.gameObjectRef.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        }

        // Calls the method on this object and every ancestor (active objects only).
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; (object)t != null; t = t.parentRef)
            {
                if (t.gameObjectRef.activeInHierarchy && Messages.Send(t.gameObjectRef, methodName, value, true))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Called once a frame by the loop (after Update and coroutines, before LateUpdate) on every
        // component of an active scene object; for a Behaviour only while enabled.
        internal virtual void EngineFrame(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null)
                {
                    Engine.SyncEnabled(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && (object)gameObjectRef != null && gameObjectRef.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;

        // Runs the routine at once up to its first yield; the loop resumes it afterwards.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if ((object)gameObjectRef == null || !gameObjectRef.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        // Calls the named method of this script after the given seconds of game time.
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool asset;
        internal bool kept;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObjectRef = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public string tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }

        public bool CompareTag(string tag)
        {
            return tagValue == tag;
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentRef)
                {
                    if (!t.gameObjectRef.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // Not under an asset made by Engine.Prefab, and not destroyed.
        internal bool inScene
        {
            get { return !destroyed && !transform.root.gameObjectRef.asset; }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // [RequireComponent] types are added first; Awake and OnEnable run before this returns.
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.type != null && GetComponent(rc.type) == null)
                {
                    AddComponent(rc.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(c, 0);
            c.gameObjectRef = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Engine.SyncBehaviour(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // This object first, then the children depth-first.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                T c = GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            foreach (Transform child in transform.children)
            {
                T c = child.gameObjectRef.GetComponentInChildren<T>(includeInactive);
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (Component c in components)
                {
                    if (c is T)
                    {
                        found.Add((T)(object)c);
                    }
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObjectRef.Collect(found, includeInactive);
            }
        }

        // Default RequireReceiver: an error is logged (nothing thrown) when no script has the method.
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            if (!Messages.Send(this, methodName, null, false))
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing and gives null in this stub, unlike
            // Unity, which throws a UnityException for an undefined tag.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.tagValue == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value.Normalized(); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return (object)parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
            set { localPos = (object)parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentRef == null ? localRot : parentRef.rotation * localRot; }
            set
            {
                Quaternion q = value.Normalized();
                localRot = (object)parentRef == null ? q : (Quaternion.Inverse(parentRef.rotation) * q).Normalized();
            }
        }

        internal Vector3 lossyScale
        {
            get { return (object)parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parentRef != null)
                {
                    t = t.parentRef;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        // Throws on a bad index, as Unity does.
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                // Unity throws a UnityException with this message, so a catch written for
                // UnityException does not see this ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return children[index];
        }

        // The direct children in sibling order.
        public IEnumerator GetEnumerator()
        {
            // The enumerator walks a copy of the child list, so reparenting or destroying children
            // inside a foreach still visits every child that was there at the start. Unity's
            // enumerator reads the live list by index, so there a removal during the loop skips
            // the following child.
            return new List<Transform>(children).GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if ((object)newParent == (object)parentRef)
            {
                return;
            }
            for (Transform t = newParent; (object)t != null; t = t.parentRef)
            {
                if ((object)t == (object)this)
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)parentRef != null)
            {
                parentRef.children.Remove(this);
            }
            parentRef = newParent;
            if ((object)newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = (object)newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            // Moving under an active or inactive parent can switch the scripts on or off.
            Engine.Sync(gameObjectRef);
        }

        public void SetAsLastSibling()
        {
            if ((object)parentRef != null)
            {
                parentRef.children.Remove(this);
                parentRef.children.Add(this);
            }
        }

        // The children stay where they are in the world.
        public void DetachChildren()
        {
            foreach (Transform child in new List<Transform>(children))
            {
                child.SetParent(null, true);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }
    }

    /// <summary>
    /// Adds nothing to Transform in this stub, unlike Unity, whose RectTransform has anchors,
    /// pivot, size and anchored position.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    // AddComponent adds the required type first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped here, while Unity's attribute keeps it for its componentMenu
        /// property.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    // Calls methods by name (any access level) on the MonoBehaviours of a GameObject.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> cache = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

        // Methods with that name, the most derived class first.
        internal static List<MethodInfo> Find(Type type, string method)
        {
            Dictionary<string, List<MethodInfo>> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, List<MethodInfo>>();
                cache[type] = byName;
            }
            List<MethodInfo> found;
            if (!byName.TryGetValue(method, out found))
            {
                found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && !m.IsGenericMethodDefinition)
                        {
                            found.Add(m);
                        }
                    }
                }
                byName[method] = found;
            }
            return found;
        }

        internal static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        // Runs a method of a script; an exception is logged (as Unity does) and not passed on.
        // An IEnumerator result is started as a coroutine on that script.
        internal static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object result = null;
            try
            {
                result = m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                mb.StartCoroutine(routine);
            }
            return result;
        }

        // SendMessage: the method takes the value as its one parameter, or takes none.
        internal static bool Send(GameObject go, string method, object value, bool hasValue)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed)
                {
                    continue;
                }
                if (Deliver(mb, method, value, hasValue))
                {
                    any = true;
                }
            }
            return any;
        }

        internal static bool Deliver(MonoBehaviour mb, string method, object value, bool hasValue)
        {
            List<MethodInfo> ms = Find(mb.GetType(), method);
            if (ms.Count == 0)
            {
                return false;
            }
            if (hasValue)
            {
                foreach (MethodInfo m in ms)
                {
                    if (Fits(m, new object[] { value }))
                    {
                        Run(mb, m, new object[] { value });
                        return true;
                    }
                }
            }
            foreach (MethodInfo m in ms)
            {
                if (m.GetParameters().Length == 0)
                {
                    Run(mb, m, new object[0]);
                    return true;
                }
            }
            Debug.LogError("Failed to call function " + method + " of class " + mb.GetType().Name + ": the parameters do not match.");
            return true;
        }

        // Engine callbacks without parameters (Awake, Update, ...); returns the method's result.
        internal static object Callback(MonoBehaviour mb, string method)
        {
            foreach (MethodInfo m in Find(mb.GetType(), method))
            {
                if (m.GetParameters().Length == 0)
                {
                    return Run(mb, m, new object[0]);
                }
            }
            return null;
        }

        internal static bool Has(MonoBehaviour mb, string method)
        {
            return Find(mb.GetType(), method).Count > 0;
        }
    }

    // Instantiate: copies a GameObject with its children and components; references to objects
    // inside the copied hierarchy point at their copies.
    internal static class Cloner
    {
        static readonly Assembly stubAssembly = typeof(Object).Assembly;
        static readonly object skip = new object();

        internal static T Instantiate<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)(Object)original).gameObjectRef;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component from = pair.Key as Component;
                if ((object)from != null)
                {
                    CopyComponent(from, (Component)pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if ((object)parent != null)
            {
                t.parentRef = parent;
                parent.children.Add(t);
            }
            else if (!setPose)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (setPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Engine.Sync(clone);
            if (original is GameObject)
            {
                return (T)(Object)clone;
            }
            return (T)map[original];
        }

        // The objects and components, with no fields copied yet and no callbacks.
        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeFlag = source.activeFlag;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            if ((object)parent != null)
            {
                go.transform.parentRef = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObjectRef, go.transform, map);
            }
            return go;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            Transform tf = from as Transform;
            if ((object)tf != null)
            {
                Transform tt = (Transform)to;
                tt.localPos = tf.localPos;
                tt.localRot = tf.localRot;
                tt.localScl = tf.localScl;
                return;
            }
            Behaviour bf = from as Behaviour;
            if ((object)bf != null)
            {
                ((Behaviour)to).enabledFlag = bf.enabledFlag;
            }
            CopyFields(from, to, map);
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // Stand-in classes: all instance fields but [NonSerialized] ones. Game classes: the fields Unity serialises
        // (public or [SerializeField], not [NonSerialized], not readonly).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsCoreType(t))
                {
                    continue;
                }
                bool stub = t.Assembly == stubAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (stub ? f.IsDefined(typeof(NonSerializedAttribute), false) : !IsSerialized(f))
                    {
                        continue;
                    }
                    object value = Convert(f.GetValue(from), stub, map);
                    if (!ReferenceEquals(value, skip))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        // As Unity's serialiser does for a new component: serialised fields left null become an empty
        // string, an empty array or list, or a new [Serializable] object.
        internal static void InitSerialized(object target, int depth)
        {
            for (Type t = target.GetType(); depth < 8 && t != null && t.Assembly != stubAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!IsSerialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(ft))
                    {
                        continue;
                    }
                    if (ft == typeof(string))
                    {
                        f.SetValue(target, string.Empty);
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        InitSerialized(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (f.IsPublic)
            {
                return true;
            }
            foreach (object a in f.GetCustomAttributes(false))
            {
                if (a.GetType().Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        static object Convert(object value, bool stub, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            // A struct is returned as the same boxed value, so references inside it are neither
            // remapped nor deep-copied. In the clone, an object field inside a serialised struct
            // still points at the original hierarchy, and a list inside it is shared with the
            // original. Unity serialises such a struct field by field, so it remaps those
            // references and copies those lists.
            if (type.IsValueType)
            {
                return value;
            }
            object done;
            // A plain object reached twice maps to a single copy, so two clone fields that
            // referred to the same object keep sharing one copy, and cycles end here. Unity's
            // serialiser gives each field its own copy of such an object.
            if (map.TryGetValue(value, out done))
            {
                return done;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    object e = Convert(array.GetValue(i), stub, map);
                    if (ReferenceEquals(e, skip))
                    {
                        return skip;
                    }
                    copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    object e = Convert(item, stub, map);
                    if (ReferenceEquals(e, skip))
                    {
                        return skip;
                    }
                    list.Add(e);
                }
                return list;
            }
            bool own = type.Assembly == stubAssembly;
            if (own || (!stub && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)))
            {
                // A plain data object: copied, not shared (Unity serialises it into the clone).
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return stub ? value : skip;
        }
    }
}
