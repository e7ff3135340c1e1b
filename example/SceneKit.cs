using System;
using System.Reflection;
using UnityEngine;

// Helpers for the scene builders: objects, components, and blank placeholders for what the scene's
// art and unused parts would hold.
public static class SceneKit
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    // A button that a touch reaches through its BroadcastCollider, calling handler's method by name;
    // with a localized label when id is given.
    public static T Button<T>(string name, Transform parent, Component handler, string method, string id = null) where T : BaseButton
    {
        GameObject go = Node(name, parent);
        go.AddComponent<BroadcastCollider>();
        T button = go.AddComponent<T>();
        button.handlerObject = handler == null ? null : handler.gameObject;
        button.handlerName = method;
        if (id != null)
        {
            go.AddComponent<SpriteText>().localizedId = id;
        }
        return button;
    }

    public static GameObject Button(string name, Transform parent, Component handler, string method)
    {
        return Button<PushButton>(name, parent, handler, method).gameObject;
    }

    // Fills each public field of the component that is still null: art with a blank asset (a clip
    // one second long), an array with an empty one, an object or component with a blank child
    // (a script's child inactive, so that it never runs).
    public static T Blank<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(component) != null && !(f.GetValue(component) is UnityEngine.Object o && !o))
            {
                continue;
            }
            Type t = f.FieldType;
            string name = component.name + "." + f.Name;
            if (t.IsArray)
            {
                f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
            }
            else if (t == typeof(AudioClip))
            {
                f.SetValue(component, new AudioClip { name = name, length = 1f });
            }
            else if (t == typeof(AnimationClip))
            {
                f.SetValue(component, new AnimationClip { name = name, length = 1f });
            }
            else if (t == typeof(Sprite) || t == typeof(Material) || t == typeof(Texture2D) || t == typeof(TextAsset))
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
                asset.name = name;
                f.SetValue(component, asset);
            }
            else if (t == typeof(GameObject))
            {
                f.SetValue(component, Node(f.Name, component.transform));
            }
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                GameObject child = Node(f.Name, component.transform, !typeof(MonoBehaviour).IsAssignableFrom(t));
                f.SetValue(component, t == typeof(Transform) ? child.transform : child.AddComponent(t));
            }
        }
        return component;
    }
}
