using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button held down and let go, as the steering, turret and brake buttons are: the scene wires
/// Hold to the handler that takes the pressed state.
/// </summary>
public class HoldButton : MonoBehaviour
{
    public Action<bool> Hold;
}

/// <summary>
/// What a scene file would hold, written in code: objects placed in a parent, UI elements, buttons
/// wired to their handlers, and serialized fields set by name. Art is blank placeholders.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        return Place(new GameObject(name), parent, new Vector3(x, y, z));
    }

    public static GameObject UI(string name, GameObject parent)
    {
        return Place(new GameObject(name, typeof(RectTransform)), parent, Vector3.zero);
    }

    static GameObject Place(GameObject go, GameObject parent, Vector3 local)
    {
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = local;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    public static Text Label(string name, GameObject parent, string text)
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Bar(string name, GameObject parent, float width)
    {
        Image image = UI(name, parent).AddComponent<Image>();
        ((RectTransform)image.transform).sizeDelta = new Vector2(width, 20);
        return image;
    }

    public static Button Button(string name, GameObject parent, Action onClick)
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static HoldButton Hold(string name, GameObject parent, Action<bool> hold)
    {
        HoldButton h = UI(name, parent).AddComponent<HoldButton>();
        h.Hold = hold;
        return h;
    }

    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A serialized private field, set as the scene file sets it.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider s = go.AddComponent<SphereCollider>();
        s.radius = radius;
        s.isTrigger = trigger;
        return s;
    }

    public static PhotonView View(GameObject go, int viewID)
    {
        PhotonView v = go.AddComponent<PhotonView>();
        v.viewID = viewID;
        return v;
    }
}
