// Stand-in for the Unity engine: Resources (assets the host registered, else blank placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static GameObject holder;

        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out Object o) && o != null) return o;
            if (path.StartsWith("Sounds/")) return Load<AudioClip>(path);
            if (path.StartsWith("Ingame/ChipsTexture")) return Load<Texture2D>(path);
            return Load<GameObject>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (Engine.resources.TryGetValue(path, out Object o) && o is T t && o != null) return t;
            string key = typeof(T).Name + ":" + path;
            if (placeholders.TryGetValue(key, out o) && o != null) return (T)o;
            // A path with no registered asset gives a new blank object, cached per type and path,
            // where Unity returns null.
            string n = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(GameObject))
            {
                if (holder == null)
                {
                    holder = new GameObject("Resources");
                    holder.SetActive(false);
                    holder.keep = true;
                }
                o = new GameObject(n);
                ((GameObject)o).tr.SetParent(holder.tr, false);
            }
            else
            {
                o = (Object)Activator.CreateInstance(typeof(T), true);
                o.name = n;
            }
            placeholders[key] = o;
            return (T)o;
        }
    }
}
