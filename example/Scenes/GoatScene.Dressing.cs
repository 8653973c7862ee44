using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// "GoatScene", dressing part (issue 9, jobs 28-31): day/night lights, the skybox changer, music, a spinning
/// crystal, an orbiting moon, the pointer marker, distance effects, the animation demo, the way panel, the hero's
/// footsteps, the diagnostics and the champion. The effect pool (with PooledEffect) and the AudioManager's clips
/// are built in GoatScene.cs. Layout: the dressing stands north-west of the hero, clear of the others' sites;
/// "NearEffect" is 8.5 from the hero's start, "FarEffect" 20 straight ahead (walking W for 3 s brings it in range).
/// </summary>
public static partial class GoatScene
{
    public static GameObject DressingCanvas;

    static partial void BuildDressing()
    {
        DressingCanvas = UiCanvas("DressingCanvas").gameObject;
        DressingLights();
        DressingSkybox();
        DressingMotion();
        DressingEffects();
        DressingPanels();
        DressingFootsteps();
        DressingDiagnostics();
        Obj<Sampiyonozellıkler>("Champion", null, new Vector3(-14, 0, 6));
    }

    /// <summary>Two directional lights swapped every 20 s (the game's default is 12 minutes).</summary>
    static void DressingLights()
    {
        var switcher = Obj<LightSwitcher>("LightSwitcher");
        switcher.directionalLight1 = Obj<Light>("SunLight", null, new Vector3(0, 30, 0));
        switcher.directionalLight2 = Obj<Light>("MoonLight", null, new Vector3(0, 30, 0));
        switcher.switchInterval = 20f;
    }

    /// <summary>The skybox changer: three skyboxes, its dropdown (value 1 as set in the editor; the game's
    /// Dropdown is internal, so it is added and set by reflection) and a button wired to ChangeSkybox.</summary>
    static void DressingSkybox()
    {
        var go = Obj("SkyboxChanger");
        var changer = go.AddComponent<SkyboxChanger>();
        changer.Skyboxes = new[] { Mat("SkyDay"), Mat("SkyNight"), Mat("SkySunset") };
        var dropdown = go.AddComponent(typeof(SkyboxChanger).Assembly.GetType("Dropdown"));
        Serialized(dropdown, "value", 1);
        UiButton("SkyboxButton", DressingCanvas, "Change sky", changer, "ChangeSkybox");
    }

    /// <summary>Music, a crystal turning 90°/s about the world's up axis, a moon orbiting its centre while the
    /// "OrbitWorld" turns and circles it, and the marker that follows the pointer's hit.</summary>
    static void DressingMotion()
    {
        var music = Obj("Music");
        Source(music);
        music.AddComponent<MusicController>().backgroundMusic = Clip("BackgroundMusic", 120f);

        Obj<FSP_ContinuousRotation>("SpinningCrystal", null, new Vector3(-8, 2, 12)).Y = 90f;

        var center = Obj("OrbitCenter", null, new Vector3(-30, 10, 40));
        var spin = Obj<SpinFree>("OrbitMoon", null, center.transform.position);
        spin.centerPoint = center.transform;
        spin.worldObject = Obj("OrbitWorld", null, center.transform.position);
        spin.radius = 20f;

        Obj<MouseTracker>("MouseMarker");
    }

    /// <summary>Looping effects that EffectManager plays within 15 of the hero: one near the start, one 20 ahead.</summary>
    static void DressingEffects()
    {
        foreach (var (name, pos) in new[] { ("NearEffect", new Vector3(-6, 0, 6)), ("FarEffect", new Vector3(0, 0, 20)) })
        {
            var go = Obj(name, null, pos);
            go.AddComponent<EffectDistanceToggle>().effect = go.AddComponent<ParticleSystem>();
        }
    }

    /// <summary>The animation demo (a model whose animator takes "Mode") with three mode buttons, and the way
    /// button that opens the artificial skills panel, whose cancel button closes it.</summary>
    static void DressingPanels()
    {
        var demo = Obj<DemoAnimationSelector>("AnimationDemo", null, new Vector3(-12, 0, 10));
        var model = Obj("DemoModel", demo.gameObject);
        AnimatorOn(model, Controller("DemoModel"));
        string[] modes = { "Idle", "Walk", "Dance" };
        for (int i = 0; i < modes.Length; i++)
            UiButton("Demo" + modes[i] + "Button", DressingCanvas, modes[i], demo, "SwitchAnimation", i);

        var way = Obj<WayButtonPanelController>("WayPanelController", DressingCanvas);
        way.wayButton = UiButton("WayButton", DressingCanvas, "Way");
        way.artificialSkillsPanel = Panel("ArtificialSkillsPanel", DressingCanvas, false);
        UiText("ArtificialSkillsText", way.artificialSkillsPanel, "Artificial skills");
        way.cancelButton = UiButton("WayCancelButton", way.artificialSkillsPanel, "Cancel");
    }

    /// <summary>The hero's footsteps: the walking clip (on its own layer, so it never cuts the attack or spell clips)
    /// runs while the third-person controller's Speed is above 0 and sends PlayFootstepSound at each step.</summary>
    static void DressingFootsteps()
    {
        var steps = Hero.AddComponent<FootstepController>();
        steps.audioSource = Hero.GetComponent<AudioSource>();
        steps.footstepSound = Clip("Footstep", 0.3f);
        steps.terrainLayer = 1 << LayerMask.NameToLayer("Default");
        var c = HeroAnimator.runtimeAnimatorController;
        c.layers.Add("Footstep Layer");
        Anim(c, "Walk", 1f, "Speed", true, (0.25f, "PlayFootstepSound"), (0.75f, "PlayFootstepSound")).layer = c.layers.Count - 1;
    }

    /// <summary>The OnGUI performance labels, and the GC tracker (it logs every frame, so it starts off; two
    /// buttons turn its object on and off as wired in the editor).</summary>
    static void DressingDiagnostics()
    {
        Obj<PerformanceDisplay>("PerformanceDisplay");
        var tracker = Obj("GCTracker");
        tracker.AddComponent<GlobalGCTracker>();
        tracker.SetActive(false);
        UiButton("GCTrackerOnButton", DressingCanvas, "GC on", tracker, "SetActive", true);
        UiButton("GCTrackerOffButton", DressingCanvas, "GC off", tracker, "SetActive", false);
    }
}
