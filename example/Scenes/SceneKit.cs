/*
 * Builds scene content in code. Obj creates a named, optionally parented and inactive GameObject.
 * Add and With pass name/value pairs to Host.Set. Comp combines Obj and Add, and Label, Btn,
 * Field, Drop and Popup build UI widgets on top of Comp. Blank, BlankTexture and Asset create
 * placeholder sprites, textures and ScriptableObjects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor does when it loads a scene: creates the GameObjects, adds the components and
/// fills the serialized fields by name. Placeholder art is blank.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the child keeps its local transform values.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(this GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        // Reads pairs as name, value: each name must be a string or the cast throws, and a
        // trailing name with no value is skipped.
        for (int i = 0; i + 1 < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static T Comp<T>(string name, GameObject parent, params object[] fields) where T : Component
        => Obj(name, parent).Add<T>(fields);

    public static T With<T>(this T target, params object[] fields)
    {
        for (int i = 0; i + 1 < fields.Length; i += 2) Host.Set(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    public static Text Label(string name, GameObject parent, string text = "") => Comp<Text>(name, parent, "text", text);

    public static Button Btn(string name, GameObject parent, Action onClick = null)
    {
        var b = Comp<Button>(name, parent);
        Label("Text", b.gameObject);
        // The listener wraps onClick in a lambda.
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    public static InputField Field(string name, GameObject parent, Action onChanged = null)
    {
        var f = Comp<InputField>(name, parent);
        Comp<Image>("Indicator", f.gameObject);
        // The new text is dropped, and onChanged runs with no arguments.
        if (onChanged != null) f.onValueChanged.AddListener(_ => onChanged());
        return f;
    }

    public static Dropdown Drop(string name, GameObject parent)
    {
        var d = Comp<Dropdown>(name, parent);
        // The caption label is a child named Label.
        return d.With("captionText", Label("Label", d.gameObject));
    }

    /// <summary>A popup: an inactive panel whose first child holds its text.</summary>
    public static GameObject Popup(string name, GameObject parent)
    {
        // Built active so that its children are created under it, then deactivated as a whole.
        var p = Obj(name, parent);
        Label("Text", Obj("Panel", p));
        p.SetActive(false);
        return p;
    }

    public static Sprite Blank(string name, int w = 4, int h = 4)
    {
        // A new Texture2D of w by h, 4 by 4 by default. The sprite covers all of it with a centred
        // pivot.
        var t = new Texture2D(w, h) { name = name };
        var s = Sprite.Create(t, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Texture2D BlankTexture(string name, int w = 4, int h = 4) => new Texture2D(w, h) { name = name };

    public static T Asset<T>(params object[] fields) where T : ScriptableObject
        => ScriptableObject.CreateInstance<T>().With(fields);
}
