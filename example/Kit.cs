// The host's building blocks: objects, buttons and the placeholders that stand in for the
// scene's art and unset inspector references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component
    {
        return Obj(name, parent, x, y, z).AddComponent<T>();
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field).SetValue(target, value);
    }

    // A button: an object named after its flag, with that flag set.
    public static T Button<T>(string flag, Transform parent, string owner_field, Component owner) where T : Component
    {
        T b = Add<T>(flag, parent);
        Set(b, flag, true);
        Set(b, owner_field, owner);
        return b;
    }

    public static void Buttons<T>(string flags, Transform parent, string owner_field, Component owner) where T : Component
    {
        foreach (string f in flags.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Button<T>(f, parent, owner_field, owner);
    }

    // Fills every unset public reference of c with a blank placeholder named after the field
    // (or with a known component of that type), then fills the placeholders the same way.
    public static void Fill(Component c, List<Component> known, string skip = "")
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null || skip.Split(' ').Contains(f.Name)) continue;
            Type t = f.FieldType;
            if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
            {
                Array a = Array.CreateInstance(t.GetElementType(), 2);
                for (int i = 0; i < a.Length; i++) a.SetValue(Placeholder(f.Name + i, t.GetElementType(), c, known), i);
                f.SetValue(c, a);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                Component k = known.Find(x => t.IsInstanceOfType(x) && !(x is Transform));
                f.SetValue(c, k != null && typeof(MonoBehaviour).IsAssignableFrom(t) ? k : Placeholder(f.Name, t, c, known));
            }
        }
    }

    static UnityEngine.Object Placeholder(string name, Type t, Component owner, List<Component> known)
    {
        if (t == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
        GameObject go = Obj(name, owner.transform);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        Component c = go.AddComponent(t);
        if (c.GetType().Assembly != typeof(GameObject).Assembly) Fill(c, known);
        return c;
    }
}
