// A stand-in for the Unity engine: objects and their components, with only the members that src/
// calls, plus the few that let a host play the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        private readonly List<Component> components = new List<Component>();

        // Host: a new object belongs to the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            SceneManager.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Host: as the engine does, first adds each type named by the class's [RequireComponent].
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(require.type.IsInstanceOfType))
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// An active object of the loaded scene with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return SceneManager.objects.Find(o => o.activeSelf && o.name == name);
        }

        // Host: calls the method, public or private, on each component that has it. This is how the
        // host sends Start, FixedUpdate, Update, the contacts and a button's click.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 right = Vector3.right;
        // Only turns about y are made, so up stays up.
        public Vector3 up => Vector3.up;

        public void Rotate(Vector3 eulers)
        {
            double angle = eulers.y * Math.PI / 180;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            right = new Vector3(right.x * cos + right.z * sin, right.y, right.z * cos - right.x * sin);
        }
    }
}
