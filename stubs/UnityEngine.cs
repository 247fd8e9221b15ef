// Stand-in for the Unity engine (UnityEngine.dll), which is not served: plain C# objects with only what the
// plug-ins, the other stand-ins and the start call. No scene, rendering or real asset loading. As in Unity,
// adding a component to an active game object, or instantiating an active one, runs each component's Awake;
// SetActive only sets the flag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public string name { get; set; }

        // Copies a game object with copies of its components, as Unity does.
        public static T Instantiate<T>(T original) where T : Object
        {
            T copy = (T)Copy(original);
            if (copy is GameObject gameObject)
            {
                gameObject.components = gameObject.components.Select(c => (Component)Copy(c)).ToList();
                gameObject.components.ForEach(c => c.gameObject = gameObject);
                if (gameObject.activeSelf) gameObject.components.ForEach(GameObject.Awake);
            }
            return copy;
        }

        // Serialized data ([Serializable] classes such as an item's data) is copied by value, references to
        // other objects, arrays and lists are kept.
        static object Copy(object source)
        {
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(source, null);
            for (Type type = source.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Fields))
                    if (!field.FieldType.IsValueType && field.GetValue(copy) is object value && !(value is Object) && !(value is IEnumerable) && value.GetType().IsDefined(typeof(SerializableAttribute), false))
                        field.SetValue(copy, Copy(value));
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeSelf) Awake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // The stand-in has no child objects.
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().ToArray();

        internal static void Awake(Component component)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (awake != null) { awake.Invoke(component, null); return; }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component { }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    // A bundle gives a blank asset of the asked type under the asked name: the project's bundle is a blank placeholder.
    // As in Unity, the bundle reads its assets from the stream it was loaded from, which must stay open meanwhile.
    public class AssetBundle : Object
    {
        Stream stream;

        public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle { stream = stream };

        public T LoadAsset<T>(string name) where T : Object
        {
            stream.Seek(0, SeekOrigin.Begin);
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = name;
            return asset;
        }
    }
}
