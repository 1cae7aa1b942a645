// Stand-in for the Unity engine (UnityEngine.CoreModule): Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, written from the game's callers and Unity's documented behaviour.
// Nothing is drawn; the frame loop lives in StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }
        /// <summary>
        /// Unity gives each object its own instance ID; this stub returns the runtime hash of the
        /// reference, which two live objects may share.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && IsNull(this));
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj) => Engine.KeepOnLoad(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, null, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type t) => Engine.FindObjects(t).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type t) => Engine.FindObjects(t).ToArray();
    }

    /// <summary>
    /// Only None exists here, while Unity's HideFlags has further members such as DontSave.
    /// </summary>
    [Flags] public enum HideFlags { None = 0 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal bool keep;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public HideFlags hideFlags;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = Engine.BuildingAssets;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !isAsset && !destroyed;
        /// <summary>
        /// Always names the active scene, whereas Unity reports the scene the object is really in,
        /// such as the one kept by DontDestroyOnLoad.
        /// </summary>
        public Scene scene => new Scene { name = SceneManagement.SceneManager.GetActiveScene().name };

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal in this stub, unlike Unity, which logs
        /// an error.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(transform);
                components[0] = rt;
                transform = rt;
                rt.go = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            SerializerDefaults.Apply(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T c) { c = GetComponent<T>(); return c != null && !(c is Object o && !o); }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.ChildComponent<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.ChildComponents<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.ParentComponent<T>();

        /// <summary>
        /// Matches the plain name only, while Unity also accepts a slash-separated hierarchy path
        /// here.
        /// </summary>
        public static GameObject Find(string name) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string method, object value = null) => Engine.SendMessage(this, method, value);
    }

    public struct Scene { public string name; }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public Component GetComponent(string t) => go.GetComponent(t);
        public bool TryGetComponent<T>(out T c) => go.TryGetComponent(out c);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.ChildComponent<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.ChildComponents<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.ParentComponent<T>();
        public void SendMessage(string method, object value = null) => go.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string methodName;
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeAt;
        internal bool realtime;
        internal bool done;
        internal int lastFrame;
    }
    public class YieldInstruction { }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var s = (ScriptableObject)Activator.CreateInstance(t, true);
            SerializerDefaults.Apply(s);
            return s;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        /// <summary>
        /// Unity returns the asset's raw file bytes, while this stub re-encodes the text as UTF-8,
        /// so binary content does not survive.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }
}
