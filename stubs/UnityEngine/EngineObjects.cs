// Stand-in for the Unity engine: what its serializer does for the player loop (Engine). Instantiate
// copies an object's hierarchy: each component is built anew and gets the source's serialized fields
// (public or [SerializeField]; every field of a stand-in component), lists, arrays and [Serializable]
// data deep-copied, references into the copied hierarchy pointed at their copies. Before a script's
// Awake, its empty serialized fields are filled as a scene would leave them: "" for strings, empty
// arrays and lists, new [Serializable] data, and a blank child object for a GameObject, Transform or
// engine-side component (the game's own script types stay null: the player's scenes set those).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 8;
        static readonly Assembly stubs = typeof(Engine).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> scriptFields = new Dictionary<Type, FieldInfo[]>();

        internal static object Create(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)Create(original.GetType());
                CopyFields(original, o, map);
                o.objectName = original.name + "(Clone)";
                return (T)o;
            }
            GameObject copy = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.objectName = src.objectName + "(Clone)";
            if (parent == null || worldPositionStays)
            {
                copy.transform.localPosition = src.transform.position;
                copy.transform.localRotation = src.transform.rotation;
            }
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.objectName) { tag = src.tag, layer = src.layer, active = src.active };
            Transform s = src.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            map[src] = go;
            map[s] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var k = (Component)Create(c.GetType());
                k.gameObject = go;
                if (c is Behaviour b) ((Behaviour)k).isEnabled = b.isEnabled;
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in s.children)
            {
                Transform ct = CopyTree(child.gameObject, map).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (!copiedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (t.Assembly == stubs || Serialized(f)) list.Add(f);
                copiedFields[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            if (depth >= MaxDepth) return v;
            Type type = v.GetType();
            if (v is Array a && a.Rank == 1)
            {
                Array b = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (v is IList l && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (object e in l) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            // A field holding anything else, such as a Dictionary or a class without
            // [Serializable], ends up sharing the source's instance here, while the engine does
            // not serialize such a field and the clone keeps the value its own field initializer
            // gave it.
            if (!IsData(type)) return v;
            object d = Create(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(d, CopyValue(f.GetValue(v), map, depth + 1));
            return d;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // A plain [Serializable] class of the game's (not engine, not system, not a delegate).
        static bool IsData(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static void FillSerialized(MonoBehaviour m)
        {
            Type type = m.GetType();
            if (!scriptFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t.Assembly != stubs; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (Serialized(f)) list.Add(f);
                scriptFields[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(m);
                if (v != null)
                {
                    if (IsData(v.GetType())) FillData(v, 1);
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(GameObject) || ft == typeof(Transform) || (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == stubs && !ft.IsAbstract))
                {
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(m.transform, false);
                    v = ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform : go.AddComponent(ft);
                }
                else v = Blank(ft, 1);
                if (v != null) f.SetValue(m, v);
            }
        }

        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth >= MaxDepth || !IsData(t)) return null;
            object d = Create(t);
            FillData(d, depth + 1);
            return d;
        }

        static void FillData(object d, int depth)
        {
            foreach (FieldInfo f in d.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Serialized(f)) continue;
                object v = f.GetValue(d);
                if (v == null)
                {
                    v = Blank(f.FieldType, depth);
                    if (v != null) f.SetValue(d, v);
                }
                else if (depth < MaxDepth && IsData(v.GetType())) FillData(v, depth + 1);
            }
        }
    }
}
