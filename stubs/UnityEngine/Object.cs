// Stand-in for UnityEngine.Object: names, Unity's null semantics for destroyed objects, Destroy, Instantiate, FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityStub;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52 }

    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object x, Object y) => Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
        public static bool operator !=(Object x, Object y) => !(x == y);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Host.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.LiveObjects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Cast<Object>().Prepend(go)).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            found.CopyTo(result, 0);
            return result;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, (position, rotation));

        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }
    }

    // Instantiate: copies a hierarchy with its components, remapping references inside it to the copies.
    static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Assembly Stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // Assets such as materials are copied memberwise here, so reference-typed fields
                // like lists stay shared with the original; Unity's Instantiate gives them an
                // independent serialized copy.
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            using (Host.Suspend())
            {
                root = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from) CopyComponent(from, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                Transform t = root.transform, s = source.transform;
                t.Attach(parent, false);
                if (pose is var (position, rotation)) { t.position = position; t.rotation = rotation; }
                else if (parent is null || worldPositionStays) { t.position = s.position; t.rotation = s.rotation; }
            }
            Host.SyncTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            go.SetActiveFlag(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.Attach(go.transform, false);
            return go;
        }

        static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform t) { ((Transform)to).CopyFrom(t); return; }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                CopyFields(type, from, to, map, 0);
        }

        static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool stub = type.Assembly == Stubs;
                // UnityEvent fields are never copied here, so the clone keeps the event its own
                // constructor made, without the original's persistent listeners, which Unity
                // serializes and copies.
                if (IsUnityEvent(f.FieldType) || !stub && (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField))))
                    continue;
                if (Copy(f.GetValue(from), stub, map, depth, out object value)) f.SetValue(to, value);
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }

        // Stand-in types keep every field (other classes shared); game types keep what Unity would serialize.
        static bool Copy(object value, bool stub, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value is null || value is string) return true;
            if (value is Object o) { copy = map.TryGetValue(o, out var mapped) ? mapped : o; return true; }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return true;
            if (depth >= MaxDepth) return stub;
            if (value is Array array)
            {
                var result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (Copy(array.GetValue(i), stub, map, depth + 1, out object e)) result.SetValue(e, i);
                copy = result;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    list.Add(Copy(item, stub, map, depth + 1, out object e) ? e : null);
                copy = list;
                return true;
            }
            bool serializable = (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System");
            // Any struct is copied here, while Unity serializes only structs marked Serializable
            // and its own built-in types.
            if (!t.IsValueType && !(serializable && !stub)) return stub;
            copy = t.IsValueType ? value
                : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (var type = t; type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
                CopyFields(type, value, copy, map, depth + 1);
            return true;
        }
    }
}
