// Stand-in for the Unity engine's camera, rendering, light, audio, animation and particle components.
// Nothing is drawn or heard: each keeps the state it is given (what plays, for how long, with what values).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        float TanHalf => Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / pixelWidth * 2 - 1, ny = p.y / pixelHeight * 2 - 1;
            var rot = transform.rotation;
            if (orthographic)
                return new Ray(transform.position + rot * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), rot * Vector3.forward);
            var local = new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1);
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            if (orthographic)
                return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * pixelWidth, (l.y / orthographicSize + 1) / 2 * pixelHeight, l.z);
            float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3((l.x / (z * TanHalf * aspect) + 1) / 2 * pixelWidth, (l.y / (z * TanHalf) + 1) / 2 * pixelHeight, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / pixelWidth * 2 - 1, ny = p.y / pixelHeight * 2 - 1;
            var local = orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z) : new Vector3(nx * TanHalf * aspect * p.z, ny * TanHalf * p.z, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
    }

    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public Texture2D() { } public Texture2D(int w, int h) { width = w; height = h; } }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, rect = r };
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string n) => new Shader { name = n };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public int renderQueue = 2000;
        Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material() { }
        public Material(Shader s) { shader = s; name = s?.name ?? ""; }
        /// <summary>
        /// Keywords are not carried over to the copy, while Unity's copy keeps the source's enabled
        /// keywords. Renderer instancing also copies through this constructor.
        /// </summary>
        public Material(Material m) { shader = m.shader; mainTexture = m.mainTexture; renderQueue = m.renderQueue; props = new Dictionary<string, object>(m.props); name = m.name; }
        internal Material Copy() => new Material(this) { name = name + " (Instance)" };
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        /// <summary>
        /// Always true. Unity answers from the material's shader.
        /// </summary>
        public bool HasProperty(string n) => true;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    namespace Rendering { public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly } }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material[] sharedMaterials = new Material[0];
        bool instanced;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public int sortingOrder;
        /// <summary>
        /// Means enabled and active in the hierarchy. Unity's isVisible means that some camera
        /// currently sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && go.activeInHierarchy;
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; } }
        // Reading material(s) gives this renderer its own copies, as Unity does.
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials { get { Instance(); return (Material[])sharedMaterials.Clone(); } set { sharedMaterials = (Material[])value.Clone(); instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material { name = "Default-Material" } };
            sharedMaterials = sharedMaterials.Select(m => m == null ? null : m.Copy()).ToArray();
        }
        /// <summary>
        /// A box centred on the transform with the lossy scale as its size. Unity gives the
        /// world-space bounds of the drawn mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer
    {
        public int positionCount;
        public float startWidth = 1, endWidth = 1;
        readonly List<Vector3> points = new List<Vector3>();
        /// <summary>
        /// The point list grows to fit any index and is never tied to positionCount. Unity logs an
        /// error for an index outside positionCount.
        /// </summary>
        public void SetPosition(int i, Vector3 p) { while (points.Count <= i) points.Add(Vector3.zero); points[i] = p; }
        public Vector3 GetPosition(int i) => i < points.Count ? points[i] : Vector3.zero;
    }
    public class TrailRenderer : Renderer { public float time = 5; public void Clear() { } }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public float intensity = 1, range = 10, spotAngle = 30, shadowStrength = 1;
        public Color color = Color.white;
        public LightType type = LightType.Point;
        public LightShadows shadows = LightShadows.None;
    }

    // ---- audio ----
    public class AudioClip : Object
    {
        public float length = 1;
        public int samples = 44100, frequency = 44100, channels = 1;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip(name, (float)lengthSamples / frequency) { samples = lengthSamples, frequency = frequency, channels = channels };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, panStereo;
        public bool loop, mute, playOnAwake = true, bypassEffects, ignoreListenerPause;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] double endsAt = double.NegativeInfinity;
        [NonSerialized] bool playing, paused;
        [NonSerialized] public int oneShots;
        /// <summary>
        /// A plain value that does not advance with playback. Unity's time reports the play
        /// position.
        /// </summary>
        public float time { get; set; }
        public bool isPlaying => playing && !paused && go.activeInHierarchy && enabled && (loop || Engine.ScaledTime < endsAt);
        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play()
        {
            playing = true; paused = false;
            endsAt = Engine.ScaledTime + (clip == null ? 0 : clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        }
        public void PlayDelayed(float d) { Play(); endsAt += d; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        /// <summary>
        /// Only counts the clip and leaves isPlaying unchanged. In Unity a playing one-shot makes
        /// isPlaying true.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots++; }
        /// <summary>
        /// Plays nothing. Unity creates a temporary object that plays the clip and destroys itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
    }
    public class AudioListener : Behaviour { public static float volume = 1; }

    // ---- animation ----
    public class AnimationClip : Object { public float length = 1; public bool legacy; public WrapMode wrapMode; }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state; internal float len, t;
        public bool IsName(string n) => state == n;
        public float normalizedTime => len > 0 ? t / len : 1;
        public float length => len;
    }

    /// <summary>What an animation clip does through its events: when trigger (or state) T starts,
    /// after delay seconds call method on target. The scene wires these.</summary>
    [Serializable]
    public class ClipEvent
    {
        public string trigger = "";
        public float delay;
        public Object target;
        public string method = "";
        public string argument;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public List<ClipEvent> clipEvents = new List<ClipEvent>();
        [NonSerialized] public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] public readonly List<string> triggered = new List<string>();
        [NonSerialized] public string currentState = "";
        [NonSerialized] double stateStart;

        public void AddClipEvent(string trigger, float delay, Object target, string method, string argument = null) =>
            clipEvents.Add(new ClipEvent { trigger = trigger, delay = delay, target = target, method = method, argument = argument });

        void Fire(string name)
        {
            foreach (var e in clipEvents.Where(e => e.trigger == name).ToList())
            {
                var ev = e;
                Engine.Schedule(ev.delay, updateMode == AnimatorUpdateMode.UnscaledTime, this, () =>
                {
                    if (!ev.target) return;
                    // A clip's curve on an object's active state (m_IsActive): SetActive with "true"/"false".
                    if (ev.target is GameObject a && ev.method == "SetActive") { a.SetActive(ev.argument == "true"); return; }
                    var recv = ev.target is GameObject g ? g.components.OfType<MonoBehaviour>().FirstOrDefault(m => Messages.FindMethod(m.GetType(), ev.method) != null) : (object)ev.target;
                    if (recv != null) Messages.Call(recv, ev.method, ev.argument);
                });
            }
        }
        public void SetTrigger(string name)
        {
            parameters[name] = true; triggered.Add(name);
            // The trigger's name becomes the current state at once. In Unity a trigger only feeds
            // the controller's transitions.
            if (isActiveAndEnabled) { currentState = name; stateStart = Engine.RealTime; Fire(name); }
        }
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool v)
        {
            bool was = GetBool(name);
            parameters[name] = v;
            if (v && !was && isActiveAndEnabled) Fire(name);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetInteger(string name, int v) => parameters[name] = v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Play(string state) => Play(state, -1, 0);
        public void Play(string state, int layer, float normalizedTime = 0)
        {
            currentState = state; stateStart = Engine.RealTime;
            if (isActiveAndEnabled) Fire(state);
        }
        public void Rebind() { parameters.Clear(); currentState = ""; }
        /// <summary>
        /// The state's length is fixed at 1 and time is unscaled seconds since the state began. So
        /// 2.5 seconds in gives normalizedTime 2.5, whatever the clip length or speed.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = currentState, len = 1, t = (float)(Engine.RealTime - stateStart) };
    }

    public class Animation : Behaviour, IEnumerable<AnimationState>
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [NonSerialized] public string playing;
        [NonSerialized] double endsAt;
        public bool isPlaying => playing != null && (wrapMode == WrapMode.Loop || clip == null || Engine.ScaledTime < endsAt);
        void Awake() { if (playAutomatically && clip != null) Play(); }
        public bool Play() { playing = clip?.name ?? ""; endsAt = Engine.ScaledTime + (clip?.length ?? 0); return true; }
        public bool Play(string name) { playing = name; endsAt = Engine.ScaledTime + (clip?.length ?? 0); return true; }
        public bool IsPlaying(string name) => isPlaying && playing == name;
        public void Stop() => playing = null;
        public void Rewind() => endsAt = Engine.ScaledTime + (clip?.length ?? 0);
        /// <summary>
        /// Each lookup returns a new state, so setting its speed or time changes nothing. The
        /// enumerator below is also empty, unlike Unity's list of the component's clips.
        /// </summary>
        public AnimationState this[string name] => new AnimationState { name = name };
        public IEnumerator<AnimationState> GetEnumerator() { yield break; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class AnimationState { public string name; public float speed = 1, time, normalizedTime; }

    // ---- particles ----
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public struct ParticleSystemMinMaxGradient
    {
        public Color color;
        public static implicit operator ParticleSystemMinMaxGradient(Color c) => new ParticleSystemMinMaxGradient { color = c };
    }
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true, loop = true;
        public float duration = 5, startLifetime = 5;
        public Color startColor = Color.white;
        [NonSerialized] bool playing;
        [NonSerialized] public int emitted;
        [NonSerialized] double stopsAt;
        public bool isPlaying => playing && (loop || Engine.ScaledTime < stopsAt);
        public bool isStopped => !isPlaying;
        /// <summary>
        /// Reports at least 1 while playing and 0 otherwise. Unity counts the particles that are
        /// alive, including those still fading after a stop.
        /// </summary>
        public int particleCount => isPlaying ? Math.Max(1, emitted) : 0;
        void Awake() { if (playOnAwake) Play(); }
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true; stopsAt = Engine.ScaledTime + duration;
            if (withChildren) foreach (var c in transform.ChildComponents<ParticleSystem>(false)) if (c != this) c.Play(false);
        }
        public void Stop() => Stop(true);
        /// <summary>
        /// The stop behaviour is ignored, so StopEmittingAndClear does not clear emitted.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false;
            if (withChildren) foreach (var c in transform.ChildComponents<ParticleSystem>(false)) if (c != this) c.Stop(false);
        }
        public void Pause() => playing = false;
        public void Clear() => emitted = 0;
        public void Clear(bool withChildren) => emitted = 0;
        public void Emit(int count) => emitted += count;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem p) { ps = p; }
            public ParticleSystemMinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            /// <summary>
            /// Kept only on the returned copy, since main builds a new module each time. Unity
            /// applies the value to the system.
            /// </summary>
            public float simulationSpeed { get; set; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem p) { ps = p; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
        public bool emissionEnabled = true;
    }
    public class ParticleSystemRenderer : Renderer { }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public RenderMode renderMode;
        public Camera worldCamera;
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }
}
