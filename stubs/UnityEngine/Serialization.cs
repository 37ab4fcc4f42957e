// Stand-in for the Unity engine: the serialization rules that a scene, a prefab and a data asset
// follow. Which fields are serialized, how Instantiate copies them, how AddComponent fills them,
// and how a ScriptableObject's data file (JSON) is read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        /// <summary>Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
        /// The engine's own components keep all their state.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsNotSerialized) continue;
                    if (IsEngineType(t)) { yield return f; continue; }
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays, arrays of lists and lists of lists all pass this check through
            // recursion, though Unity serializes none of them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngineType(t));
        }

        /// <summary>What a new component holds in Unity: empty strings, arrays and lists, new [Serializable] objects;
        /// while a scene is built, also a new child object for each empty UI or GameObject field.</summary>
        internal static void InitFields(object target, bool makeChildren)
        {
            if (IsEngineType(target.GetType())) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
                else if (!typeof(Object).IsAssignableFrom(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    InitFields(value, false);
                    f.SetValue(target, value);
                }
                else if (makeChildren && target is Component owner && IsSceneField(t))
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(owner.transform, false);
                    f.SetValue(target, t == typeof(GameObject) ? child : t == typeof(Transform) ? (object)child.transform : child.AddComponent(t));
                }
            }
        }

        static bool IsSceneField(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Transform) || t == typeof(Canvas) || t == typeof(CanvasGroup)
                || (t.Namespace == "UnityEngine.UI" && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, false));
        }

        /// <summary>A serialized value as Instantiate copies it: references into the copied tree point at the copies.</summary>
        internal static object CopyValue(object value, Dictionary<object, object> map, bool deep)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Object && !deep) return value;
            var t = value.GetType();
            // A struct is returned as a boxed copy with its fields untouched, so a list or
            // serializable object inside it is shared by the original and the copy. Unity's
            // Instantiate copies those contents too.
            if (t.IsValueType) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, false));
                return copy;
            }
            if (!IsSerializable(t) && !deep) return value;
            var clone = Activator.CreateInstance(t, true);
            // Because of the map, two fields that point at the same plain serializable object
            // still share one clone after the copy. Unity serializes such objects inline, so each
            // field gets its own copy.
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }

        /// <summary>Reads a value of a data asset's JSON: objects by their serialized fields, assets by name.</summary>
        internal static object FromJson(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => FromJson(x, t.GetElementType())).ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) list.Add(FromJson(x, t.GetGenericArguments()[0]));
                return list;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString());
            if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) return Resources.Placeholder(t, e.GetString());
            if (e.TryGetProperty("m_Script", out var script)) t = Type.GetType(script.GetString()) ?? t;
            var target = Activator.CreateInstance(t, true);
            foreach (var f in Fields(t))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(target, FromJson(v, f.FieldType));
            InitFields(target, false);
            if (target is ScriptableObject so)
                foreach (var message in new[] { "Awake", "OnEnable" })
                    t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(so, null);
            return target;
        }
    }
}
