// The host's scene builder: it builds what the engine would load from the "Init" scene, the game's
// assets and the level prefabs, with plain values and blank placeholders for the missing art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects and assets the way the inspector would fill them. The tests build their
/// scenes with it too.
/// </summary>
public static partial class SceneBuilder
{
    private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Sets a field by name, private and inherited ones too, as the inspector does.
    /// </summary>
    public static T Set<T>(T target, string field, object value)
    {
        FieldInfo info = FindField(target.GetType(), field);
        if (info == null)
        {
            throw new MissingFieldException(target.GetType().Name, field);
        }

        info.SetValue(target, value);
        return target;
    }

    public static object Get(object target, string field)
    {
        return FindField(target.GetType(), field).GetValue(target);
    }

    private static FieldInfo FindField(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(name, InstanceFields);
            if (info != null)
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// A data asset with the given field values, given as name and value pairs.
    /// </summary>
    public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        SetAll(asset, fields);
        return asset;
    }

    /// <summary>
    /// A plain serializable value (a class the inspector edits inline) with the given field values.
    /// </summary>
    public static T Value<T>(params object[] fields) where T : new()
    {
        T value = new T();
        SetAll(value, fields);
        return value;
    }

    private static void SetAll(object target, object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(target, (string)fields[i], fields[i + 1]);
        }
    }

    /// <summary>
    /// A prefab asset holding the given components, each filled with placeholders.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = GameObject.CreatePrefab(name);
        foreach (Type type in components)
        {
            Fill(prefab.AddComponent(type));
        }

        return prefab;
    }

    /// <summary>
    /// A child object holding the given components, each filled with placeholders.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        bool isUI = parent != null && parent.transform is RectTransform;
        GameObject child = isUI ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            child.transform.SetParent(parent.transform, false);
        }

        foreach (Type type in components)
        {
            Fill(child.AddComponent(type));
        }

        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Gives the component what the engine's loading would: empty strings, lists and inline classes
    /// instead of nulls, and a blank placeholder for each reference the scene leaves empty. A field
    /// named like a prefab gets a prefab of its own; other references get a child object.
    /// </summary>
    public static T Fill<T>(T component, int depth = 0) where T : Component
    {
        for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(InstanceFields))
            {
                if (IsSerialized(field) && IsEmpty(field.GetValue(component)))
                {
                    object placeholder = Placeholder(component.gameObject, field, depth);
                    if (placeholder != null)
                    {
                        field.SetValue(component, placeholder);
                    }
                }
            }
        }

        return component;
    }

    private static bool IsSerialized(FieldInfo field)
    {
        return !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly
            && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
    }

    private static bool IsEmpty(object value)
    {
        return value == null || (value is UnityEngine.Object unityObject && unityObject == null);
    }

    private static object Placeholder(GameObject owner, FieldInfo field, int depth)
    {
        Type type = field.FieldType;
        if (type == typeof(string))
        {
            return string.Empty;
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || depth > 2)
        {
            return null;
        }

        bool isPrefab = field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject holder = isPrefab ? GameObject.CreatePrefab(field.Name) : Child(owner, field.Name);
            if (type == typeof(RectTransform) && !(holder.transform is RectTransform))
            {
                holder = new GameObject(field.Name, typeof(RectTransform));
                holder.transform.SetParent(owner.transform, false);
            }
            if (type == typeof(GameObject))
            {
                return holder;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return holder.transform;
            }

            return Fill(holder.AddComponent(type), depth + 1);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false))
        {
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        return null;
    }
}
