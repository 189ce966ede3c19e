// Stand-in for the Unity engine's Object.Instantiate: clones a GameObject with its children and components the way the engine's serializer copies them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies the serialized fields of the game's scripts (public, or [SerializeField], not [NonSerialized]) and every field of the
    /// stand-in components; [Serializable] classes, lists and arrays are copied deep, references into the cloned hierarchy point at the clones.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Assembly s_stubs = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly HashSet<Type> s_bases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object)
        };

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = asset.ShallowCopy();
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.Item1;
                t.rotation = pose.Value.Item2;
            }
            else if (parent == null || worldSpace)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Engine.Refresh(clone, true);
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType(), source.m_activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            for (int i = 1; i < source.m_components.Count; i++)
            {
                Component c = source.m_components[i];
                if (!c.m_destroyed)
                {
                    Component copy = Component.Create(go, c.GetType());
                    map[c] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                Transform copy = CloneTree(child.m_gameObject, map, pairs).transform;
                copy.m_parent = go.transform;
                go.transform.m_children.Add(copy);
            }
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Transform from)
            {
                Transform to = (Transform)target;
                to.m_localPosition = from.m_localPosition;
                to.m_localRotation = from.m_localRotation;
                to.m_localScale = from.m_localScale;
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)target).m_enabled = behaviour.m_enabled;
            }
            foreach (FieldInfo field in Fields(source.GetType()))
            {
                field.SetValue(target, Copy(field.GetValue(source), map, 0));
            }
        }

        /// <summary>The fields the engine would copy: every field of a stand-in type, the serialized ones of a game type.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !s_bases.Contains(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        if (t.Assembly == s_stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                s_fields[type] = fields;
            }
            return fields;
        }

        private static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            // Jagged arrays and nested lists pass here, because the element type goes through the
            // same checks again; Unity's serializer does not serialize such nested containers, so
            // it does not copy them.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            if (type.Assembly == s_stubs && type.IsValueType)
            {
                return true;
            }
            return type.Assembly != typeof(object).Assembly && !type.IsAbstract && !type.IsInterface && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null in the clone here; Unity's serializer does not keep null in a
            // field of a [Serializable] class and gives the clone a fresh instance with default
            // values instead.
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 10)
            {
                return value;
            }
            if (value is Array array && type.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy[Copy(entry.Key, map, depth + 1)] = Copy(entry.Value, map, depth + 1);
                }
                return copy;
            }
            if (type.Assembly == typeof(object).Assembly || type.IsPrimitive || type.IsEnum
                || (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)))
            {
                return value;
            }
            // New uses the value's runtime type, so a subclass instance held in a field of a base
            // type stays a subclass in the clone; Unity serializes such a field by its declared
            // type unless it is marked SerializeReference, and the clone then holds an instance of
            // the base type.
            object result = type.IsValueType ? value : New(type);
            foreach (FieldInfo field in Fields(type))
            {
                field.SetValue(result, Copy(field.GetValue(value), map, depth + 1));
            }
            return result;
        }

        private static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
