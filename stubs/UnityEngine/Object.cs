// Stand-in for the Unity engine: UnityEngine.Object (names, deferred Destroy, "destroyed == null", Instantiate, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string nm;
        internal bool dead;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.nm : nm; }
            set { if (this is Component c && c.go != null) c.go.nm = value; else nm = value; }
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.destroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any GameObject is marked here, a child too, while Unity applies this only to root
            // objects and warns for others.
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (g != null) g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.all.ToArray())
            {
                if (g.dead || !g.activeInHierarchy) continue;
                if (g is T t) return t;
                foreach (Component c in g.comps)
                    if (c is T tc && !c.dead) return tc;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object o = (Object)original.MemberwiseClone();
                o.nm = original.nm + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<Component>();
            GameObject copy = CloneTree(src, map, made);
            copy.nm = src.nm + "(Clone)";
            foreach (Component c in made) RemapFields(c, map);
            Engine.Sync(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> made)
        {
            var t = (Transform)src.tr.MemberwiseClone();
            t.par = null;
            t.kids = new List<Transform>();
            var g = new GameObject(src.nm, t);
            g.self = src.self;
            map[src] = g;
            map[src.tr] = t;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.dead) continue;
                var cc = (Component)c.MemberwiseClone();
                cc.go = g;
                cc.awoken = cc.on = cc.started = false;
                if (cc is MonoBehaviour mb) mb.cos = new List<Coroutine>();
                g.comps.Add(cc);
                map[c] = cc;
                made.Add(cc);
            }
            foreach (Transform k in src.tr.kids)
            {
                if (k.dead) continue;
                GameObject kg = CloneTree(k.go, map, made);
                kg.tr.par = t;
                t.kids.Add(kg.tr);
            }
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static void RemapFields(object obj, Dictionary<object, object> map)
        {
            Type type = obj.GetType();
            if (!fieldCache.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)) fields.Add(f);
                fieldCache[type] = fields;
            }
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(obj);
                object r = Remap(v, map);
                if (!ReferenceEquals(v, r)) f.SetValue(obj, r);
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object r)) return r;
            if (v is Object) return v;
            // a listener on a script of the copied tree calls the copy's script, as Unity re-targets a prefab's calls
            if (v is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object to)) return Delegate.CreateDelegate(d.GetType(), to, d.Method);
            Type t = v.GetType();
            if (v is Array a)
            {
                var ca = (Array)a.Clone();
                map[v] = ca;
                if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
                    for (int i = 0; i < ca.Length; i++) ca.SetValue(Remap(a.GetValue(i), map), i);
                return ca;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var cl = (IList)Activator.CreateInstance(t);
                map[v] = cl;
                foreach (object e in (IList)v) cl.Add(Remap(e, map));
                return cl;
            }
            bool deep = false;
            for (Type b = t; b != null && !deep; b = b.BaseType) deep = b.Namespace == "UnityEngine.Events";
            deep = deep || (t.Namespace == null && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
            if (!deep) return v;
            object c = cloneMethod.Invoke(v, null);
            map[v] = c;
            RemapFields(c, map);
            return c;
        }

        static readonly MethodInfo cloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.dead, bn = (object)b == null || b.dead;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
