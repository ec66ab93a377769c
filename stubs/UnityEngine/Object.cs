// Stand-in for the Unity 3.5 engine (UnityEngine): Object (fake null, Instantiate, Destroy, Find*), ScriptableObject, Resources, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public Object() { Host.objects.Add(this); }

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the short type name, as in "Player (GameObject)". Unity prints the
        /// namespace-qualified name, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Host.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : float.NegativeInfinity));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            // A Transform passed here, directly or through a delayed Destroy, destroys its whole
            // game object. Unity refuses to destroy a Transform component and logs that it is not
            // permitted.
            if (obj is GameObject go) Loop.DestroyGameObject(go);
            else if (obj is Transform tr) Loop.DestroyGameObject(tr.gameObject);
            else if (obj is Component c) Loop.DestroyComponent(c, true);
            else { obj.destroyed = true; Host.objects.Remove(obj); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // Live objects of that type; components and game objects only when their object is active and in the scene.
        internal static List<Object> Live(Type type, bool all)
        {
            var list = new List<Object>();
            foreach (Object o in Host.objects)
            {
                if (o.destroyed || !type.IsInstanceOfType(o)) continue;
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (!all && go != null && (!go.active || go.IsAsset)) continue;
                list.Add(o);
            }
            return list;
        }
        internal static Object[] TypedArray(Type type, List<Object> list)
        {
            Type et = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            var arr = (Object[])Array.CreateInstance(et, list.Count);
            for (int i = 0; i < list.Count; i++) arr[i] = list[i];
            return arr;
        }

        public static Object FindObjectOfType(Type type) { var l = Live(type, false); return l.Count > 0 ? l[0] : null; }
        public static Object[] FindObjectsOfType(Type type) { return TypedArray(type, Live(type, false)); }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.TypedArray(type, Object.Live(type, true)); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    // Instantiate as Unity's serialization does it: new instances, serialized fields copied, references into the copied hierarchy remapped.
    internal static class Cloner
    {
        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The thing you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (srcGo == null)
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            Transform st = srcGo.transform, rt = root.transform;
            rt.localPosition = placed ? position : st.position;
            rt.localRotation = placed ? rotation : st.rotation;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (var p in pairs)
            {
                if (p.Value is Behaviour b && p.Key is Behaviour sb) b.enabledFlag = sb.enabledFlag;
            }
            foreach (var p in pairs)
                if (p.Value is MonoBehaviour mb && !mb.destroyed && mb.gameObject.active) Loop.Wake(mb);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.activeFlag = src.activeFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform) continue;
                Component n = go.Attach(c.GetType(), false);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsArray) { Type e = t.GetElementType(); return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && Serializable(e); }
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && Serializable(e); }
            if (t.Namespace == "UnityEngine") return true;
            return !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Fields declared by stand-ins in UnityEngine are all state Unity would keep; game (and other) types keep public/[SerializeField] ones.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Value(f.GetValue(src), f.FieldType, map, depth));
                }
            }
        }

        static object Value(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Type e = t.GetElementType();
                Array n = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), e, map, depth), i);
                return n;
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(Value(x, e, map, depth));
                return n;
            }
            if (t.Namespace == "UnityEngine") return v;
            if (depth >= 7) return t.IsValueType ? Activator.CreateInstance(t) : null;
            object copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
