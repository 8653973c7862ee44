using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers that scene builders share: objects, prefabs, colliders, UI, and assets made in code (blank art).
/// Scene classes whose own method is named Build reach these with `using static Build;` (Build.X would hit their method).
/// Every asset made here is kept in <see cref="Assets"/> by name, so the host's `send` command can pass it.
/// </summary>
public static partial class Build
{
    /// <summary>Scene assets by name (items, missions, clips, sprites, prefabs...): the `send` command's asset arguments.</summary>
    public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

    /// <summary>Keeps an asset under its name (or the given one) for `send`, and returns it.</summary>
    public static T Asset<T>(T asset, string name = null) where T : Object
    {
        if (name != null) asset.name = name;
        Assets[asset.name] = asset;
        return asset;
    }

    /// <summary>A new ScriptableObject asset with that name.</summary>
    public static T So<T>(string name) where T : ScriptableObject
    {
        return Asset(ScriptableObject.CreateInstance<T>(), name);
    }

    /// <summary>A new object; position is an offset from the parent's position (world position without a parent).</summary>
    public static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.position = parent.transform.position + position;
            go.transform.parent = parent.transform;
        }
        else go.transform.position = position;
        return go;
    }

    /// <summary>A new object with a component T added; returns the component.</summary>
    public static T Obj<T>(string name, GameObject parent = null, Vector3 position = default) where T : Component
    {
        return Obj(name, parent, position).AddComponent<T>();
    }

    /// <summary>A prefab (template asset, never live); build its children with Obj(name, prefab, ...).</summary>
    public static GameObject Prefab(string name)
    {
        return Asset(Engine.Prefab(name));
    }

    /// <summary>A box collider of that size (local space) and center.</summary>
    public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>The main camera ("MainCamera", tagged MainCamera) at pos looking at target.</summary>
    public static Camera MainCamera(Vector3 pos, Vector3 lookAt)
    {
        var go = Obj("MainCamera", null, pos);
        go.tag = "MainCamera";
        go.transform.LookAt(lookAt);
        return go.AddComponent<Camera>();
    }

    /// <summary>The scene's EventSystem.</summary>
    public static EventSystem Events()
    {
        return Obj<EventSystem>("EventSystem");
    }

    /// <summary>An AudioSource on go.</summary>
    public static AudioSource Source(GameObject go, AudioClip clip = null, bool loop = false, bool playOnAwake = false)
    {
        var s = go.AddComponent<AudioSource>();
        s.clip = clip;
        s.loop = loop;
        s.playOnAwake = playOnAwake;
        return s;
    }

    // ---- assets (blank art) ----

    public static AudioClip Clip(string name, float length = 1f) { return Asset(new AudioClip(name, length)); }
    public static Sprite Pic(string name) { return Asset(new Sprite(name)); }
    public static Material Mat(string name) { return Asset(new Material(name)); }

    /// <summary>An animator controller with its layers ("Base Layer" first).</summary>
    public static RuntimeAnimatorController Controller(string name, params string[] layers)
    {
        var all = new List<string> { "Base Layer" };
        foreach (var l in layers) if (l != "Base Layer") all.Add(l);
        return Asset(new RuntimeAnimatorController(name, all.ToArray()));
    }

    /// <summary>Adds a clip started by parameter (bool or trigger), with events given as (time, function) pairs.</summary>
    public static AnimationClip Anim(RuntimeAnimatorController c, string name, float length, string parameter,
        bool loop = false, params (float time, string function)[] events)
    {
        var clip = new AnimationClip { name = name, length = length, parameter = parameter, loop = loop };
        foreach (var e in events) clip.events.Add(new AnimationEvent { time = e.time, functionName = e.function });
        c.clips.Add(clip);
        return clip;
    }

    /// <summary>An Animator on go with that controller.</summary>
    public static Animator AnimatorOn(GameObject go, RuntimeAnimatorController c)
    {
        var a = go.AddComponent<Animator>();
        a.runtimeAnimatorController = c;
        return a;
    }

    // ---- UI ----

    /// <summary>A canvas root object.</summary>
    public static Canvas UiCanvas(string name = "Canvas", GameObject parent = null)
    {
        return Obj<Canvas>(name, parent);
    }

    /// <summary>A panel (object with an Image), active or not.</summary>
    public static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    /// <summary>A button with an Image and a label child "&lt;name&gt;Text"; if target is given, a persistent
    /// listener calls target.method(arg) on click, as set in the editor.</summary>
    public static Button UiButton(string name, GameObject parent, string label = null,
        Object target = null, string method = null, object arg = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (label != null) UiText(name + "Text", go, label);
        if (target != null) b.onClick.AddPersistentListener(target, method, arg);
        return b;
    }

    public static Text UiText(string name, GameObject parent, string text = "")
    {
        var t = Obj<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static TextMeshProUGUI UiTmp(string name, GameObject parent, string text = "")
    {
        var t = Obj<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    public static Image UiImage(string name, GameObject parent, Sprite sprite = null, float fill = 1f)
    {
        var i = Obj<Image>(name, parent);
        i.sprite = sprite;
        i.fillAmount = fill;
        return i;
    }

    public static Slider UiSlider(string name, GameObject parent, float min = 0f, float max = 1f, float value = 0f)
    {
        var s = Obj<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        return s;
    }
}
