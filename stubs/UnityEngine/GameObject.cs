// Stand-in for the Unity engine: GameObject (components, activation, component look-up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true, keep;

        /// <summary>
        /// Every GameObject gets a RectTransform here; in Unity new GameObject(name) gets a plain
        /// Transform.
        /// </summary>
        public GameObject(string name) : this(name, new RectTransform())
        {
        }

        internal GameObject(string name, Transform t)
        {
            nm = name;
            tr = t;
            t.go = this;
            comps.Add(t);
            Engine.all.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get { return !dead && self && (tr.par == null || tr.par.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            comps.Add(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T t && !c.dead) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool first)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in comps)
                if (c is T t && !c.dead)
                {
                    found.Add(t);
                    if (first) return;
                }
            foreach (Transform k in tr.kids)
            {
                k.go.Collect(found, first);
                if (first && found.Count > 0) return;
            }
        }
    }
}
