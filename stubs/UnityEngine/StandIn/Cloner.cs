// Stand-in for the Unity engine (UnityEngine.StandIn): Instantiate. Clones a hierarchy and every
// component's instance fields as Unity's serialization would: [Serializable] plain classes, arrays and
// List<>s are deep-copied; references to objects inside the cloned hierarchy point at the clone's own,
// references outside stay. C# delegates and events are not copied (Unity does not serialize them);
// UnityEvent persistent listeners are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null) return CloneLoose(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasAsset = Engine.s_AssetMode;
            Engine.s_AssetMode = false;
            GameObject root;
            try { root = CloneHierarchy(srcGo, map); }
            finally { Engine.s_AssetMode = wasAsset; }
            root.m_Name = srcGo.m_Name + "(Clone)";
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component sc) CopyFields(sc, kv.Value, map, 0);

            // place it
            var rt = root.m_Transform;
            var srcT = srcGo.m_Transform;
            if (parent != null)
            {
                var target = parent.m_GameObject;
                foreach (var g in Engine.Walk(root, true)) { g.m_Scene = target.m_Scene; g.m_IsAsset = target.m_IsAsset; }
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
                else if (worldSpace)
                {
                    rt.position = srcT.position; rt.rotation = srcT.rotation;
                }
            }
            else if (pos.HasValue) { rt.m_LocalPosition = pos.Value; rt.m_LocalRotation = rot.Value; }
            else if (srcT.m_Parent != null) { rt.m_LocalPosition = srcT.position; rt.m_LocalRotation = srcT.rotation; rt.m_LocalScale = srcT.lossyScale; }
            Engine.RefreshHierarchy(root);
            return (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, false) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            // transform: replace by the same type, then copy local values
            var st = src.m_Transform;
            if (st.GetType() != typeof(Transform)) Engine.AddComponent(go, st.GetType());
            var t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)New(c.GetType());
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in st.m_Children)
            {
                if (ch.m_Destroyed) continue;
                var cg = CloneHierarchy(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static Object CloneLoose(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = (Object)New(original.GetType());
            map[original] = copy;
            CopyFields(original, copy, map, 0);
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject so) so.Activate();
            return copy;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
            catch (TargetInvocationException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Fields declared below the engine's own base classes (their state is the engine's).</summary>
        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                if (t == typeof(Transform)) continue;
                foreach (var f in t.GetFields(Flags)) l.Add(f);
            }
            r = l.ToArray();
            s_Fields[type] = r;
            return r;
        }

        /// <summary>
        /// Whether Instantiate copies a field. The stand-ins' own fields stand for the engine's native state and are
        /// all copied; the scripts' fields follow Unity's serialization rules: public or [SerializeField], not
        /// [NonSerialized], not readonly, of a type Unity serializes.
        /// </summary>
        static bool Copied(FieldInfo f)
        {
            if (f.IsLiteral || f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Cloner).Assembly) return true;
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            // Any struct type passes here, while Unity serializes only its own built-in structs
            // and structs marked [Serializable], so a clone here keeps field values that Unity
            // would reset to their defaults.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            // Nested collections also pass, for example an int[][] or a List of Lists, because
            // only the element type is checked; Unity does not serialize these.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (IsList(t)) return SerializableType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in FieldsOf(src.GetType()))
            {
                if (!Copied(f)) continue;
                var ft = f.FieldType;
                if (typeof(Delegate).IsAssignableFrom(ft) && !(src is Events.UnityEventBase)) continue;
                var v = f.GetValue(src);
                if (v != null && !ft.IsValueType && !(v is Object) && !(v is string) && !(v is Array) && !IsList(v.GetType())
                    && !(v is Delegate) && !IsSerializableClass(v.GetType()))
                {
                    // a stand-in's own dictionaries and sets are its native state: copied (values shared)
                    var vt = v.GetType();
                    if (f.DeclaringType.Assembly == typeof(Cloner).Assembly && vt.IsGenericType
                        && (vt.GetGenericTypeDefinition() == typeof(Dictionary<,>) || vt.GetGenericTypeDefinition() == typeof(HashSet<>)))
                        f.SetValue(dst, Activator.CreateInstance(vt, v));
                    continue; // Unity keeps the new object's own value for what it does not serialize
                }
                f.SetValue(dst, CloneValue(v, map, depth));
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsSerializableClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) && t.Assembly != typeof(object).Assembly;

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the clone, while Unity's serializer gives a null field of
            // a plain [Serializable] class a new default instance, unless the field is marked
            // [SerializeReference].
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate d) return CloneDelegate(d, map);
            if (depth > 10) return t.IsValueType ? v : null;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType)
            {
                if (!NeedsDeepCopy(t)) return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, boxed, map, depth + 1);
                return boxed;
            }
            // Two fields that hold the same plain object share a single copy in the clone through
            // the map, while Unity serializes such objects inline and gives each field its own
            // copy, unless the field is marked [SerializeReference].
            if (map.TryGetValue(v, out var done)) return done;
            if (!IsSerializableClass(t)) return v;
            var copy = New(t);
            map[v] = copy;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static readonly Dictionary<Type, bool> s_Deep = new Dictionary<Type, bool>();
        static bool NeedsDeepCopy(Type t)
        {
            if (s_Deep.TryGetValue(t, out var r)) return r;
            s_Deep[t] = false;
            foreach (var f in FieldsOf(t))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || NeedsDeepCopy(f.FieldType))) { r = true; break; }
            s_Deep[t] = r;
            return r;
        }

        static Delegate CloneDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part;
                if (part.Target is Object o && map.TryGetValue(o, out var nt) && !part.Method.IsStatic)
                {
                    try { p = Delegate.CreateDelegate(part.GetType(), nt, part.Method); } catch { p = part; }
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
