// Stand-in for Unity's serializer: Instantiate's clone of a hierarchy with its serialized fields
// (references inside the clone remapped), and the defaults Unity gives null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class SerializerDefaults
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Accepts any struct, and collections nested in collections such as an array of
        /// List&lt;int&gt;; Unity serializes only [Serializable] or built-in structs and skips
        /// nested collections.
        /// </summary>
        public static bool IsSerializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        public static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.Name.Contains("k__BackingField") && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        public static void Apply(object o, int depth = 0)
        {
            // Stops after eight nested levels (depth 0 to 7), while Unity's serializer goes down
            // ten.
            if (o == null || depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                var t = f.FieldType;
                if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false) && Fields(t).Any(x => !x.FieldType.IsValueType))
                {
                    Apply(v, depth + 1);
                    f.SetValue(o, v);
                    continue;
                }
                if (v != null)
                {
                    if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !(v is IList)) Apply(v, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var n = Activator.CreateInstance(t);
                    Apply(n, depth + 1);
                    f.SetValue(o, n);
                }
            }
        }
    }

    public static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = false)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var srcGo = original is GameObject g ? g : ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var root = CloneTree(srcGo.transform, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
                    else if (kv.Key is RectTransform srt) CopyFields(srt, kv.Value, map);
                var rt = root.transform;
                if (position.HasValue)
                {
                    rt.SetParent(parent, false);
                    rt.position = position.Value; rt.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    rt.SetParent(parent, worldPositionStays);
                }
                if (!root.isAsset && root.activeInHierarchy) Engine.Activate(root);
                return original is GameObject ? root : (Object)map[original];
            }
            // Starts from a memberwise copy, so fields Unity does not serialize keep the
            // original's values; Unity builds a new object, whose unserialized fields get their
            // initial values.
            var copy = (Object)MemberwiseCloneOf(original);
            copy.destroyed = false;
            var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in SerializerDefaults.Fields(original.GetType())) f.SetValue(copy, CopyValue(f.GetValue(original), m));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) => memberwise.Invoke(o, null);

        static GameObject CloneTree(Transform src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src is RectTransform);
            go.layer = src.gameObject.layer; go.tag = src.gameObject.tag; go.activeSelfField = src.gameObject.activeSelf;
            map[src.gameObject] = go;
            map[src] = go.transform;
            var t = go.transform;
            t.m_LocalPosition = src.m_LocalPosition; t.m_LocalRotation = src.m_LocalRotation; t.m_LocalScale = src.m_LocalScale;
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.children)
            {
                var cg = CloneTree(child, map);
                cg.transform.m_Parent = t;
                t.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializerDefaults.Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        public static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (t.IsValueType)
            {
                var fs = SerializerDefaults.Fields(t);
                if (fs.All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return v;
                object boxed = MemberwiseCloneOf(v);
                foreach (var f in fs) f.SetValue(boxed, CopyValue(f.GetValue(v), map));
                return boxed;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            // The map shares the copy of one plain object, so two fields that pointed to it still
            // point to one copy. Unity serializes such objects inline and gives each field its own
            // copy unless [SerializeReference] is used.
            if (map.TryGetValue(v, out var done)) return done;
            if (!SerializerDefaults.IsSerializable(t)) return v;
            var copy = Activator.CreateInstance(t, true);
            map[v] = copy;
            foreach (var f in SerializerDefaults.Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }
}
