// Stand-in for the engine's WWW and AssetBundle. A file:// URL or a plain path is read from disk; an
// http(s) URL is asked for real (error is set when that fails). A bundle file here is a view, not a built
// bundle: plain text with one line per object that the code looks up, "Path/To/Child Component ...", "." for
// the root, optional "layer=N", "tag=T", "active=0"; an Animation lists its clips as Animation(Clip,Clip:2.5)
// (seconds, 1 when left out); another component may set public members, UIToggle(group=1), BoxCollider(size=4;1;9).
// An empty file is an art-only bundle: one blank object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string m_url;
        Task<byte[]> m_request;
        byte[] m_bytes;
        string m_error;
        bool m_done;
        AssetBundle m_bundle;

        public WWW(string url)
        {
            m_url = url ?? "";
            if (m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_request = s_http.GetByteArrayAsync(m_url);
                return;
            }
            string path = m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? m_url.Substring(7) : m_url;
            // The file is read at once inside the constructor, so isDone is already true when
            // construction returns, unlike Unity's WWW, which loads in the background and finishes
            // on a later frame.
            try { m_bytes = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                m_error = "Couldn't open file " + path;
            }
            m_done = true;
        }

        public string url { get { return m_url; } }
        public bool isDone
        {
            get
            {
                if (!m_done && m_request != null && m_request.IsCompleted)
                {
                    if (m_request.Status == TaskStatus.RanToCompletion) m_bytes = m_request.Result;
                    else m_error = m_request.Exception != null ? m_request.Exception.GetBaseException().Message : "Request cancelled";
                    m_done = true;
                }
                return m_done;
            }
        }
        /// <summary>
        /// The value only jumps from 0 to 1, unlike Unity, whose progress reports fractions while a
        /// download is running.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && m_error == null ? m_bytes : null; } }
        public string text { get { byte[] b = bytes; return b == null ? "" : System.Text.Encoding.UTF8.GetString(b); } }
        /// <summary>The bundle that a ".dat" file describes; null for other files and on error.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && bytes != null && m_url.EndsWith(".dat", StringComparison.OrdinalIgnoreCase))
                    m_bundle = AssetBundle.FromView(System.IO.Path.GetFileNameWithoutExtension(m_url), text);
                return m_bundle;
            }
        }
        /// <summary>
        /// Does nothing here, so a pending HTTP request keeps running, while Unity's Dispose aborts
        /// a download that is still in progress.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        GameObject m_main;

        public Object mainAsset { get { return m_main; } }
        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type)
        {
            if (m_main == null) return null;
            // A name is matched against the root's own name or taken as a child path under the
            // root, not looked up among stored assets as in a real Unity bundle.
            Transform t = m_main.name == name ? m_main.transform : m_main.transform.Find(name);
            if (t == null) return null;
            if (type.IsInstanceOfType(t.gameObject)) return t.gameObject;
            return typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : null;
        }
        public bool Contains(string name) { return Load(name) != null; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_main != null) EngineLoop.DestroyNow(m_main);
            m_destroyed = true;
        }

        internal static AssetBundle FromView(string name, string view)
        {
            AssetBundle b = new AssetBundle();
            b.name = name;
            b.m_main = new GameObject(name, true);
            int n = 0;
            foreach (string raw in view.Split('\n'))
            {
                n++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject target = tokens[0] == "." ? b.m_main : Ensure(b.m_main, tokens[0]);
                for (int i = 1; i < tokens.Length; i++)
                {
                    try { Apply(target, tokens[i]); }
                    catch (Exception e) when (e is FormatException || e is ArgumentException)
                    {
                        throw new FormatException(name + ".dat line " + n + ": " + e.Message, e);
                    }
                }
            }
            return b;
        }

        static GameObject Ensure(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    GameObject g = new GameObject(part, true);
                    g.layer = t.gameObject.layer;
                    g.transform.SetParent(t, false);
                    next = g.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        static void Apply(GameObject g, string token)
        {
            int eq = token.IndexOf('=');
            if (eq > 0 && (token.IndexOf('(') < 0 || token.IndexOf('(') > eq))
            {
                string key = token.Substring(0, eq), value = token.Substring(eq + 1);
                if (key == "layer") g.layer = int.Parse(value);
                else if (key == "tag") g.tag = value;
                else if (key == "active") g.m_active = value != "0" && value != "false";
                else throw new FormatException("unknown setting " + key);
                return;
            }
            string args = null;
            int open = token.IndexOf('(');
            if (open > 0)
            {
                args = token.Substring(open + 1).TrimEnd(')');
                token = token.Substring(0, open);
            }
            Type type = ComponentType(token);
            if (type == null) throw new FormatException("no component type " + token);
            Component c = g.AddComponent(type);
            Animation anim = c as Animation;
            if (args != null && anim == null)
                foreach (string pair in args.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=');
                    if (kv.Length != 2) throw new FormatException(token + ": " + pair + " is not member=value");
                    SetMember(c, kv[0], kv[1]);
                }
            if (anim != null && args != null)
                foreach (string clip in args.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] p = clip.Split(':');
                    anim.AddClip(new AnimationClip { name = p[0], length = p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f }, p[0]);
                }
        }

        static void SetMember(Component c, string member, string text)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            System.Reflection.FieldInfo f = c.GetType().GetField(member, all);
            System.Reflection.PropertyInfo p = f == null ? c.GetType().GetProperty(member, all) : null;
            if (f == null && (p == null || !p.CanWrite)) throw new FormatException(c.GetType().Name + " has no member " + member);
            Type t = f != null ? f.FieldType : p.PropertyType;
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
            object v;
            if (t == typeof(Vector3))
            {
                string[] n = text.Split(';');
                v = new Vector3(float.Parse(n[0], inv), float.Parse(n[1], inv), float.Parse(n[2], inv));
            }
            else if (t.IsEnum) v = Enum.Parse(t, text);
            else v = Convert.ChangeType(text == "0" && t == typeof(bool) ? "false" : text == "1" && t == typeof(bool) ? "true" : text, t, inv);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
        }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static Type ComponentType(string name)
        {
            Type t;
            if (s_types.TryGetValue(name, out t)) return t;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types)
                    if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) { t = x; break; }
                if (t != null) break;
            }
            if (t != null) s_types[name] = t;
            return t;
        }
    }
}
