// Stand-in for the game engine's serialization as Instantiate uses it: copies the serialized fields (public
// and [SerializeField] ones of serializable types), re-pointing references inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                map[asset] = copy;
                CopyFields(asset, copy, map, 0);
                FillNulls(copy, 0);
                copy.name = asset.name + "(Clone)";
                return (T)(object)copy;
            }
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Only a GameObject, a component or a ScriptableObject can be cloned in this stub;
                // Unity's Instantiate accepts any UnityEngine.Object, a Material for one, and
                // returns a copy instead of throwing.
                throw new ArgumentException("Instantiate takes a GameObject, a component or a ScriptableObject");
            }
            var pairs = new List<(Component, Component)>();
            var root = Clone(source, parent, map, pairs);
            foreach (var (from, to) in pairs)
            {
                if (from is Behaviour behaviour)
                {
                    ((Behaviour)to).SetEnabledSilently(behaviour.enabled);
                }
                if (!(from is Transform))
                {
                    CopyFields(from, to, map, 0);
                    FillNulls(to, 0);
                }
            }
            root.name = source.name + "(Clone)";
            if (root.activeInHierarchy)
            {
                Engine.ActivationChanged(root, true);
            }
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name);
            go.SetActiveSilently(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.Reparent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.ToArray())
            {
                if (component.destroyed || component is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                Clone(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Fields))
                {
                    if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        && IsSerializable(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || (type.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            // Any struct passes here, marked [Serializable] or not, while Unity serializes a
            // custom struct only when it carries that attribute, so such fields are copied by this
            // stub but left at their defaults by Unity.
            return type.IsValueType || (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var field in SerializedFields(from.GetType()))
            {
                field.SetValue(to, Copy(field.GetValue(from), field.FieldType, map, depth));
            }
        }

        private static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            // A struct is returned as it is, so a list, array or class instance inside it stays
            // shared with the original, and object references in it keep pointing into the source
            // hierarchy; Unity serializes a struct's fields like a class's, giving the clone its
            // own copies and re-pointed references.
            if (value == null || type.IsValueType || value is string)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var copy) ? copy : obj;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), elementType, map, depth + 1), i);
                }
                return result;
            }
            if (value is IList list)
            {
                var elementType = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    result.Add(Copy(item, elementType, map, depth + 1));
                }
                return result;
            }
            var instance = New(value.GetType());
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        private static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// What deserialization gives: no serialized list, array, string or serializable class is null.
        /// </summary>
        public static void FillNulls(object target, int depth)
        {
            if (depth >= MaxDepth)
            {
                return;
            }
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                var value = field.GetValue(target);
                if (value == null && !typeof(Object).IsAssignableFrom(type))
                {
                    value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : New(type);
                    field.SetValue(target, value);
                    if (!(value is string) && !(value is IList))
                    {
                        FillNulls(value, depth + 1);
                    }
                }
            }
        }
    }
}
