using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file would hold: objects under a parent, with the game's components on them.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    // What a scene or prefab file holds for every script under root, woken or not: each empty
    // reference of an engine type is a blank child named after the field, each empty text or list
    // is empty (the engine stand-in does this only when a script wakes).
    public static void Fill(GameObject root)
    {
        foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (System.Type c = m.GetType(); c.Assembly != typeof(Engine).Assembly; c = c.BaseType)
                foreach (FieldInfo f in c.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    System.Type t = f.FieldType;
                    if (f.GetValue(m) != null || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        continue;
                    if (t == typeof(string))
                        f.SetValue(m, "");
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(m, System.Activator.CreateInstance(t));
                    else if (t == typeof(GameObject) || t == typeof(Transform) || (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Engine).Assembly && !t.IsAbstract))
                    {
                        GameObject go = Obj(f.Name, m.transform);
                        f.SetValue(m, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : go.AddComponent(t));
                    }
                }
    }
}
