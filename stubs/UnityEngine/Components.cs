// Stand-in of the Unity engine's renderers, materials, textures, meshes, camera, light, audio, legacy Animation,
// particles, LineRenderer, immediate-mode GUILayout, Gizmos, RenderSettings, Handheld and the Android Java bridge,
// written from the game's calls: they keep their state, draw and play nothing; Camera does real projection math.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---- assets ----
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> ms_dicShaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            Shader s;
            if (!ms_dicShaders.TryGetValue(name, out s)) ms_dicShaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Shader m_kShader;
        int m_iRenderQueue = -1;
        Dictionary<string, object> m_dicProps = new Dictionary<string, object>();
        Material m_kPropsOwner;
        internal Renderer m_kRenderer;

        Material() { m_kPropsOwner = this; }
        public Material(Shader shader) : this() { m_kShader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) : this()
        {
            m_kShader = source.m_kShader;
            m_iRenderQueue = source.m_iRenderQueue;
            m_dicProps = new Dictionary<string, object>(source.m_dicProps);
            name = source.name;
        }

        // Copy on write: a clone made by Instantiate shares the table until one of them changes it.
        Dictionary<string, object> Props
        {
            get
            {
                if (m_kPropsOwner != this) { m_dicProps = new Dictionary<string, object>(m_dicProps); m_kPropsOwner = this; }
                return m_dicProps;
            }
        }
        T Get<T>(string property, T fallback) { object v; return m_dicProps.TryGetValue(property, out v) && v is T ? (T)v : fallback; }

        public Shader shader { get { return m_kShader; } set { m_kShader = value; } }
        public int renderQueue { get { return m_iRenderQueue < 0 ? 2000 : m_iRenderQueue; } set { m_iRenderQueue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { Props["_MainTex_Offset"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { Props["_MainTex_Scale"] = value; } }

        public void SetColor(string propertyName, Color color) { Props[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetTexture(string propertyName, Texture texture) { Props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
    }

    public class Texture : Object
    {
        internal int m_iWidth = 1, m_iHeight = 1;
        public virtual int width { get { return m_iWidth; } set { m_iWidth = value; } }
        public virtual int height { get { return m_iHeight; } set { m_iHeight = value; } }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { m_iWidth = width; m_iHeight = height; }
    }

    public class Mesh : Object
    {
        Vector3[] m_arrVertices = new Vector3[0];
        Vector3[] m_arrNormals = new Vector3[0];
        Vector2[] m_arrUv = new Vector2[0];
        Color[] m_arrColors = new Color[0];
        int[] m_arrTriangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])m_arrVertices.Clone(); } set { m_arrVertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_arrUv.Clone(); } set { m_arrUv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])m_arrColors.Clone(); } set { m_arrColors = (Color[])(value ?? new Color[0]).Clone(); } }
        public int[] triangles { get { return (int[])m_arrTriangles.Clone(); } set { m_arrTriangles = (int[])(value ?? new int[0]).Clone(); } }
        public void Clear()
        {
            m_arrVertices = new Vector3[0]; m_arrNormals = new Vector3[0]; m_arrUv = new Vector2[0];
            m_arrColors = new Color[0]; m_arrTriangles = new int[0];
        }
    }

    public class AudioClip : Object
    {
        float m_fLength;
        AudioClip() { }
        public float length { get { return m_fLength; } }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_fLength = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // ---- renderers ----
    public class Renderer : Component
    {
        bool m_bEnabled = true;
        Material m_kShared;
        Material m_kInstance;

        public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }

        // Like Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (m_kInstance == null || m_kInstance.m_kRenderer != this)
                {
                    m_kInstance = m_kShared != null ? new Material(m_kShared) : new Material(Shader.Find("Diffuse")) { name = "Default-Material" };
                    m_kInstance.name += " (Instance)";
                    m_kInstance.m_kRenderer = this;
                    m_kShared = m_kInstance;
                }
                return m_kInstance;
            }
            set { m_kShared = value; m_kInstance = null; }
        }
        public Material sharedMaterial { get { return m_kShared; } set { m_kShared = value; m_kInstance = null; } }
        public Material[] materials { get { return new[] { material }; } set { material = value == null || value.Length == 0 ? null : value[0]; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh m_kMesh;
        public Mesh sharedMesh { get { return m_kMesh; } set { m_kMesh = value; } }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_arrPositions = new Vector3[0];

        public int positionCount { get { return m_arrPositions.Length; } set { Array.Resize(ref m_arrPositions, Math.Max(0, value)); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_arrPositions[index] = position; }
        public Vector3 GetPosition(int index) { return m_arrPositions[index]; }
    }

    public class MeshFilter : Component
    {
        Mesh m_kMesh;
        public Mesh sharedMesh { get { return m_kMesh; } set { m_kMesh = value; } }
        public Mesh mesh { get { return m_kMesh ?? (m_kMesh = new Mesh { name = "Mesh" }); } set { m_kMesh = value; } }
    }

    public class ParticleSystem : Component
    {
        bool m_bPlaying;
        public bool isPlaying { get { return m_bPlaying && gameObject != null && gameObject.activeInHierarchy; } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { m_bPlaying = true; }
        public void Play(bool withChildren) { m_bPlaying = true; }
        public void Stop() { m_bPlaying = false; }
        public void Stop(bool withChildren) { m_bPlaying = false; }
        public void Pause() { m_bPlaying = false; }
        public void Clear() { }
    }

    // ---- camera and light ----
    public class Camera : Behaviour
    {
        float m_fFieldOfView = 60f, m_fNear = 0.3f, m_fOrthographicSize = 5f, m_fDepth;
        bool m_bOrthographic;
        Rect m_kRect = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get { return m_fFieldOfView; } set { m_fFieldOfView = value; } }
        public bool orthographic { get { return m_bOrthographic; } set { m_bOrthographic = value; } }
        public float depth { get { return m_fDepth; } set { m_fDepth = value; } }
        public Rect rect { get { return m_kRect; } set { m_kRect = value; } }
        public Rect pixelRect
        {
            get { return new Rect(m_kRect.x * Screen.width, m_kRect.y * Screen.height, m_kRect.width * Screen.width, m_kRect.height * Screen.height); }
            set { m_kRect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        // The first active, enabled camera: one tagged MainCamera if there is one.
        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        public static Camera[] allCameras { get { return Engine.Live().OfType<Camera>().Where(c => c.enabled).ToArray(); } }

        void Extents(float distance, out float halfWidth, out float halfHeight)
        {
            halfHeight = m_bOrthographic ? m_fOrthographicSize : MathF.Tan(m_fFieldOfView * 0.5f * (MathF.PI / 180f)) * distance;
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            Extents(local.z, out hw, out hh);
            if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * hw), 0.5f + local.y / (2f * hh), local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            Extents(position.z, out hw, out hh);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_fNear));
            return new Ray(near, m_bOrthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Light : Behaviour
    {
        Color m_kColor = Color.white;
        float m_fIntensity = 1f, m_fRange = 10f;
        public Color color { get { return m_kColor; } set { m_kColor = value; } }
        public float intensity { get { return m_fIntensity; } set { m_fIntensity = value; } }
        public float range { get { return m_fRange; } set { m_fRange = value; } }
    }

    // ---- audio ----
    public class AudioSource : Behaviour
    {
        AudioClip m_kClip;
        float m_fVolume = 1f, m_fPitch = 1f, m_fStartTime;
        bool m_bLoop, m_bPlaying;
        AudioClip m_kLastOneShot;

        public AudioClip clip { get { return m_kClip; } set { m_kClip = value; } }
        public float volume { get { return m_fVolume; } set { m_fVolume = Math.Clamp(value, 0f, 1f); } }
        public bool loop { get { return m_bLoop; } set { m_bLoop = value; } }
        public float time { get { return isPlaying ? (Time.time - m_fStartTime) * MathF.Abs(m_fPitch) % MathF.Max(m_kClip.length, 1e-6f) : 0f; } }

        // Plays nothing: a clip counts as playing for its length (a looping one until stopped).
        public bool isPlaying
        {
            get
            {
                if (!m_bPlaying || m_kClip == null) return false;
                if (!m_bLoop && (Time.time - m_fStartTime) * MathF.Abs(m_fPitch) >= m_kClip.length) m_bPlaying = false;
                return m_bPlaying;
            }
        }
        public AudioClip lastOneShot { get { return m_kLastOneShot; } }

        public void Play() { m_bPlaying = isActiveAndEnabled && m_kClip != null; m_fStartTime = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_bPlaying = false; }
        public void Pause() { m_bPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { m_kLastOneShot = clip; }
    }

    // ---- legacy animation ----
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        float m_fLength = 1f;
        WrapMode m_eWrapMode;

        // A clip of the stand-in has no curves: it lasts one second unless given a length (or curves through SetCurve).
        public float length { get { return m_fLength; } set { m_fLength = MathF.Max(0f, value); } }
        public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }
        public bool legacy { get { return true; } set { } }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0) m_fLength = MathF.Max(curve.keys[curve.length - 1].time, 0f);
        }
    }

    public class AnimationState
    {
        internal Animation m_kAnimation;
        AnimationClip m_kClip;
        string m_stName;
        WrapMode m_eWrapMode;
        float m_fSpeed = 1f, m_fTime, m_fStart;
        bool m_bPlaying;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_kAnimation = owner; m_kClip = clip; m_stName = name;
            m_eWrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
        }
        internal AnimationState Copy(Animation owner)
        {
            var s = (AnimationState)MemberwiseClone();
            s.m_kAnimation = owner;
            return s;
        }

        public AnimationClip clip { get { return m_kClip; } }
        public string name { get { return m_stName; } set { m_stName = value; } }
        public float length { get { return m_kClip == null ? 0f : m_kClip.length; } }
        public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }
        public int layer { get; set; }
        public float speed
        {
            get { return m_fSpeed; }
            set { m_fTime = time; m_fStart = Time.time; m_fSpeed = value; }
        }
        public float time
        {
            get { Update(); return m_bPlaying ? m_fTime + (Time.time - m_fStart) * m_fSpeed : m_fTime; }
            set { m_fTime = value; m_fStart = Time.time; }
        }
        public bool enabled
        {
            get { Update(); return m_bPlaying; }
            set { if (value) Begin(false); else End(); }
        }

        internal bool Playing { get { Update(); return m_bPlaying; } }
        internal void Begin(bool rewind)
        {
            if (rewind || !m_bPlaying) m_fTime = 0f;
            else m_fTime = time;
            m_fStart = Time.time;
            m_bPlaying = true;
        }
        internal void End() { m_bPlaying = false; m_fTime = 0f; }

        // A clip that plays once stops by itself after its length; looping and clamped ones play until stopped.
        void Update()
        {
            if (!m_bPlaying) return;
            WrapMode mode = m_eWrapMode == WrapMode.Default ? m_kAnimation.wrapMode : m_eWrapMode;
            if (mode != WrapMode.Once && mode != WrapMode.Default) return;
            float t = m_fTime + (Time.time - m_fStart) * m_fSpeed;
            if (t >= length || t < 0f) End();
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_listStates = new List<AnimationState>();
        AnimationClip m_kClip;
        WrapMode m_eWrapMode;

        // The states belong to this component: a copy made by Instantiate takes its own.
        List<AnimationState> States
        {
            get
            {
                if (m_listStates.Any(s => s.m_kAnimation != this)) m_listStates = m_listStates.Select(s => s.Copy(this)).ToList();
                return m_listStates;
            }
        }

        public AnimationClip clip { get { return m_kClip; } set { m_kClip = value; } }
        public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }
        public bool isPlaying { get { return States.Any(s => s.Playing); } }
        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("AddClip: the clip is null");
            List<AnimationState> states = States;
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, clip, newName));
            if (m_kClip == null) m_kClip = clip;
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { States.RemoveAll(s => s.clip == clip); }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

        public bool Play() { return m_kClip != null && Play(States.Where(s => s.clip == m_kClip).Select(s => s.name).FirstOrDefault()); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = animation == null ? null : this[animation];
            if (state == null) return false;
            foreach (AnimationState s in States) if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.End();
            state.Begin(false);
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return Queued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return Queued(animation); }
        public AnimationState PlayQueued(string animation) { return Queued(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return Queued(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return Queued(animation); }

        // The stand-in does not queue: the clip starts again from its beginning now.
        AnimationState Queued(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return null;
            foreach (AnimationState s in States) if (s != state && s.layer == state.layer) s.End();
            state.Begin(true);
            return state;
        }

        public void Stop() { foreach (AnimationState s in States) s.End(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.End(); }
        public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
    }

    // ---- immediate-mode GUI: draws nothing; a button answers true in the OnGUI after the host pressed it, a slider
    // answers the value the host set for it (by its order in that OnGUI), else keeps its value ----
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(string styleName) { name = styleName; }
        public GUIStyle(GUIStyle other) { name = other.name; alignment = other.alignment; fontSize = other.fontSize; }
        public string name { get; set; }
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        internal static readonly HashSet<string> ms_setPressed = new HashSet<string>();
        internal static readonly Dictionary<int, float> ms_dicSliders = new Dictionary<int, float>();
        static int ms_iSlider;
        internal static void EndPass() { ms_setPressed.Clear(); ms_dicSliders.Clear(); ms_iSlider = 0; }

        public static bool Button(string text, params GUILayoutOption[] options) { return ms_setPressed.Contains(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
        static float Slider(float value, float a, float b)
        {
            float set;
            return ms_dicSliders.TryGetValue(ms_iSlider++, out set) ? Mathf.Clamp(set, Mathf.Min(a, b), Mathf.Max(a, b)) : value;
        }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return Slider(value, leftValue, rightValue); }
        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return Slider(value, topValue, bottomValue); }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Color ambientSkyColor { get; set; } = Color.gray;
        public static Color ambientEquatorColor { get; set; } = Color.gray;
        public static Color ambientGroundColor { get; set; } = Color.gray;
        public static float ambientIntensity { get; set; } = 1f;
    }

    // ---- device ----
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    // A full-screen movie is not shown: its play is written to the engine's log.
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full); }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld: full-screen movie " + path + " (" + controlMode + ")");
            return true;
        }
    }

    // No Java here: calls answer default values; one that asks for a Java object gets another inert object. The
    // device's locale (java.util.Locale.getDefault()) is this machine's (Application.Locale).
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_stClass;
        public AndroidJavaObject(string className, params object[] args) { m_stClass = className; }
        T Answer<T>() { return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(m_stClass == "java.util.Locale" ? m_stClass : "java.lang.Object") : default(T); }
        public void Call(string methodName, params object[] args) { }
        // The device's activity is online (the game's servers are stand-ins on this machine).
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "isOnline") return (T)(object)true;
            if (m_stClass == "java.util.Locale" && (methodName == "getLanguage" || methodName == "getCountry"))
                return (T)(object)Application.Locale(methodName == "getCountry");
            return Answer<T>();
        }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
        public T Get<T>(string fieldName) { return Answer<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return Answer<T>(); }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
