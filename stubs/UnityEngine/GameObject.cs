// Stand-in for Unity's engine: scene objects and their components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name);

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            // The component is built by its constructor and gets no Awake call, unlike Unity,
            // which runs Awake inside AddComponent.
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        internal override void OnDestroyed()
        {
            foreach (Component c in components.ToArray())
            {
                c.OnDestroyed();
            }
            Host.objects.Remove(this);
            base.OnDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal override void OnDestroyed()
        {
            if (gameObject.components.Remove(this))
            {
                Host.Send(this, "OnDestroy");
                base.OnDestroyed();
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives the first camera found, whatever its tag, while Unity's needs the MainCamera tag.
        /// </summary>
        public static Camera main => Host.objects.SelectMany(o => o.components).OfType<Camera>().FirstOrDefault();
    }
}
