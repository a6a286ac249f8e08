// Part of the engine stand-in: how Object.Instantiate copies a GameObject tree. Each component is made anew
// (its field initialisers run) and then takes the original's serialized fields (public or [SerializeField],
// not [NonSerialized]): values, arrays and lists are copied, and references into the copied tree point at
// the copies, as the engine does. The copy joins the scene and its scripts wake up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            Register(root);
            if (root.activeInHierarchy) EngineLoop.Activate(root);
            return root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_isAsset = false;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.m_active = src.m_active;
            Transform st = src.m_transform, dt = dst.m_transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = dst;
                dst.m_components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.m_children) Build(ch.m_go, dt, map, pairs);
            return dst;
        }

        static void Register(GameObject g)
        {
            Scene.Add(g);
            foreach (Component c in g.m_components) if (!(c is Transform)) Scene.AddComponent(c);
            foreach (Transform ch in g.m_transform.m_children) Register(ch.m_go);
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type t)
        {
            FieldInfo[] found;
            if (s_fields.TryGetValue(t, out found)) return found;
            List<FieldInfo> l = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        l.Add(f);
            found = l.ToArray();
            s_fields[t] = found;
            return found;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v;
                if (TryCopy(f.GetValue(src), map, out v)) f.SetValue(dst, v);
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, out object copy)
        {
            copy = v;
            // A null field stays null in the copy, while Unity's serializer cannot store null for
            // arrays, lists or [Serializable] classes and so gives the copy an empty array or list
            // or a new instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            Object o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) copy = m; return true; }
            Type t = v.GetType();
            // Any struct is copied whole, even one without [Serializable], and Object references
            // inside it keep pointing at the originals; Unity copies only serializable structs and
            // redirects the references in them to the copies.
            if (t.IsValueType) return true;
            if (t.IsArray)
            {
                Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (TryCopy(a.GetValue(i), map, out e)) n.SetValue(e, i); }
                copy = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
                foreach (object item in l) { object e; n.Add(TryCopy(item, map, out e) ? e : null); }
                copy = n;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                CopyFields(v, n, map);
                copy = n;
                return true;
            }
            return false;
        }
    }
}
