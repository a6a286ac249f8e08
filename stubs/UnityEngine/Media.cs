// Stand-in for the engine's animation, audio, particles, cameras and rendering: state only. A clip that
// plays, its time and wrap mode, isPlaying, mute and the main camera are kept and read back; nothing is
// drawn or heard. Also the immediate-mode GUI (no button is ever pressed) and the Android Java bridge (no
// Java runs here: each call is printed and does nothing).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Here length is a settable field that defaults to one second, unlike Unity, where it is
        /// read-only and comes from the clip's curves.
        /// </summary>
        public float length = 1f;
    }

    public class AnimationState
    {
        internal AnimationClip m_clip;
        public string name { get { return m_clip.name; } }
        public AnimationClip clip { get { return m_clip; } }
        public float length { get { return m_clip.length; } }
        public WrapMode wrapMode;
        public float speed = 1f;
        public float time;
        public int layer;
        public bool enabled;
    }

    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] List<AnimationClip> m_clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, AnimationState> m_states;
        public WrapMode wrapMode;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_states != null) return m_states;
                m_states = new Dictionary<string, AnimationState>();
                foreach (AnimationClip c in m_clips) m_states[c.name] = new AnimationState { m_clip = c };
                return m_states;
            }
        }
        public void AddClip(AnimationClip c, string newName)
        {
            c.name = newName;
            m_clips.Add(c);
            if (m_states != null) m_states[newName] = new AnimationState { m_clip = c };
        }
        public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }

        public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in States.Values)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
            if (!s.enabled) s.time = 0;
            s.enabled = true;
            return true;
        }
        public void CrossFade(string name) { Play(name, PlayMode.StopSameLayer); }
        /// <summary>
        /// fadeLength is ignored and the switch is instant, unlike Unity, which blends the named
        /// clip in over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name, PlayMode.StopSameLayer); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
        public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

        /// <summary>Moves the playing clips on by one frame; a clip that plays once stops at its end.</summary>
        internal void Advance(float dt)
        {
            foreach (AnimationState s in States.Values)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode m = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time >= s.length && (m == WrapMode.Once || m == WrapMode.Default)) { s.enabled = false; s.time = 0; }
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>
        /// Parameters are only stored in this stub and drive no state machine, unlike Unity, where
        /// they select the Animator's transitions.
        /// </summary>
        public void SetBool(string name, bool value) { m_params[name] = value; }
        public void SetFloat(string name, float value) { m_params[name] = value; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float maxDistance = 500f;
        [NonSerialized] bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = clip != null; }
        public void Stop() { m_playing = false; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera, as in the engine.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Scene.s_components.ToArray())
                    if (c is Camera && !c.m_destroyed && ((Camera)c).enabled && c.m_go.activeInHierarchy && c.m_go.tag == "MainCamera") return (Camera)c;
                return null;
            }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, -1)); } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        public static void SetGlobalVector(string name, Vector4 v) { s_globals[name] = v; }
        public static void SetGlobalMatrix(string name, Matrix4x4 m) { s_globals[name] = m; }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
    }

    public static class RenderSettings
    {
        public static Color fogColor = Color.grey;
        public static float fogDensity = 0.01f;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight = Color.grey;
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;
        public AndroidJavaObject(string className, params object[] args) { m_className = className; Print("new", args); }
        protected void Print(string member, object[] args)
        {
            Debug.Log("AndroidJava " + m_className + "." + member + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => "" + a)) + ") not run: no Java here");
        }
        public void Call(string method, params object[] args) { Print(method, args); }
        public T Call<T>(string method, params object[] args) { Print(method, args); return default(T); }
        public void CallStatic(string method, params object[] args) { Print(method, args); }
        public T CallStatic<T>(string method, params object[] args) { Print(method, args); return default(T); }
        public T Get<T>(string field) { Print(field, null); return default(T); }
        public T GetStatic<T>(string field)
        {
            Print(field, null);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(field);
            return default(T);
        }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
