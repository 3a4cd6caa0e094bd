using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Scene registration and the small helpers the scene builders share.
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Splash", LogInScenes.BuildSplash);
        Engine.RegisterScene("LogIn", LogInScenes.BuildLogIn);
        Engine.RegisterScene("Menu", MenuScene.Build);
        Engine.RegisterScene("Ingame", IngameScenes.BuildIngame);
        Engine.RegisterScene("Reload", IngameScenes.BuildReload);
        Engine.RegisterScene("Reconnect", IngameScenes.BuildReconnect);
    }

    // a root object, inactive until the builder activates it
    public static GameObject Root(string name)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    // a child named name holding a new T (Transform and RectTransform: the child's own)
    public static T Add<T>(Transform parent, string name) where T : Component
    {
        return (T)Add(Child(parent, name), typeof(T));
    }

    public static Component Add(GameObject g, Type t)
    {
        if (typeof(Transform).IsAssignableFrom(t))
        {
            return g.transform;
        }
        return (Component)typeof(GameObject).GetMethod("AddComponent", 1, Type.EmptyTypes).MakeGenericMethod(t).Invoke(g, null);
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name)
    {
        return Add<Image>(parent, name);
    }

    public static InputField Input(Transform parent, string name)
    {
        InputField f = Add<InputField>(parent, name);
        f.text = string.Empty;
        return f;
    }

    // a button wired like the scene's OnClick list, with a label child when given
    public static Button Button(Transform parent, string name, UnityAction onClick = null, string label = null)
    {
        Button b = Add<Button>(parent, name);
        b.gameObject.AddComponent<Image>();
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text(b.transform, "Label", label);
        }
        return b;
    }

    // prefabs live under an inactive holder of the scene, so their scripts never run
    public static GameObject Prefab(string name)
    {
        GameObject holder = null;
        foreach (GameObject g in Engine.Roots())
        {
            if (g.name == "Prefabs" && !g.activeSelf)
            {
                holder = g;
            }
        }
        if (holder == null)
        {
            holder = Root("Prefabs");
        }
        return Child(holder.transform, name);
    }

    // fills the unset public fields that hold objects or components: a new object named after the field,
    // under its own holder, with the component the field's type asks for (arrays: five of them); game scripts so made are filled too
    public static void Fill(Component c, int depth = 2)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = f.GetValue(c);
            if (v != null && !(v is UnityEngine.Object o && o == null))
            {
                continue;
            }
            Type t = f.FieldType;
            if (t.IsArray && Fillable(t.GetElementType()))
            {
                Array a = Array.CreateInstance(t.GetElementType(), 5);
                for (int i = 0; i < 5; i++)
                {
                    a.SetValue(Make(c.transform, f.Name + i, t.GetElementType(), depth), i);
                }
                f.SetValue(c, a);
            }
            else if (Fillable(t))
            {
                f.SetValue(c, Make(c.transform, f.Name, t, depth));
            }
        }
    }

    static bool Fillable(Type t)
    {
        return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
    }

    static object Make(Transform parent, string name, Type t, int depth)
    {
        GameObject g = Child(Child(parent, name + "Holder").transform, name);
        if (t == typeof(GameObject))
        {
            return g;
        }
        Component c = Add(g, t);
        if (depth > 0 && c is MonoBehaviour && t.Assembly == typeof(LogInController).Assembly)
        {
            Fill(c, depth - 1);
        }
        return c;
    }
}
