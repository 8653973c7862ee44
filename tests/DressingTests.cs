/*
 * Checks the GoatScene's non-combat scripts: lights, sky, spinning objects, markers, effects,
 * diagnostics, the champion's mana and the audio pool. It starts a host, issues commands, and
 * reads state through TestHost.Get and TestHost.Pos or the "show" and "screen" dumps that Expect
 * matches. The audio tests call AudioManager.PlaySound and SendMessage directly. They read a pool
 * of ten sources named AudioSource_0 to AudioSource_9, so they depend on sources being taken in
 * ring order. Timed checks sit just before and just after each switch point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 28-31 (scene dressing, diagnostics, champion abilities, audio pool) through the example's GoatScene.</summary>
public class DressingTests
{
    static bool Playing(string name) => TestHost.Get<ParticleSystem>(name).isPlaying;

    [Fact]
    public void Job28_Dressing_LightsSkyMusicMotionEffectsAndPanels()
    {
        var host = TestHost.Start("GoatScene");
        Assert.Contains(host.Lines, l => l.StartsWith("[Sound] BackgroundMusic"));
        Assert.True(TestHost.Get<AudioSource>("Music").loop);
        // The moon light starts switched off.
        host.Expect("show MoonLight", "Light: enabled=False");

        host.Run("ui SkyboxButton");
        Assert.Equal("SkyNight", RenderSettings.skybox.name);
        // The Dropdown type is looked up by name in the game's assembly, and its serialized value
        // is set to index 2.
        Build.Serialized(Engine.Find("SkyboxChanger").GetComponent(typeof(SkyboxChanger).Assembly.GetType("Dropdown")), "value", 2); // the player picks "SkySunset"
        host.Run("ui SkyboxButton");
        Assert.Equal("SkySunset", RenderSettings.skybox.name);

        float spin = Engine.Find("SpinningCrystal").transform.eulerAngles.y;
        host.Run("wait 1");
        // The crystal turns 90 degrees a second; the modulo handles wrapping past 360, and
        // precision 0 means whole degrees.
        Assert.Equal((spin + 90f) % 360f, Engine.Find("SpinningCrystal").transform.eulerAngles.y, 0);
        Assert.Equal(20f, Vector3.Distance(TestHost.Pos("OrbitWorld"), TestHost.Pos("OrbitCenter")), 1);
        var d = TestHost.Pos("OrbitMoon") - TestHost.Pos("OrbitCenter");
        // The moon lies on an ellipse with half-axes 5 along x and 3 along z. An offset of (5, 0,
        // 0), for example, gives 25/25 + 0 = 1.
        Assert.Equal(1f, d.x * d.x / 25f + d.z * d.z / 9f, 2);

        host.Run("mouse 700 400");
        Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(700, 400, 0)), out RaycastHit hit);
        // The marker sits where a ray through the mouse position hits the scene.
        Assert.Equal(0f, Vector3.Distance(hit.point, TestHost.Pos("MouseMarker")), 2);

        Assert.True(Playing("NearEffect"));
        Assert.False(Playing("FarEffect"));
        host.Hold("W", 3);
        // The far effect starts only once 3 s of walking bring it close enough;
        // DistanceEffects_StopAtExactly15 pins the edge of that range.
        Assert.True(Playing("FarEffect"));

        EffectManager.Instance.PlayEffect(EffectType.SwordHit, new Vector3(1, 1, 1)); // as a sword hit does
        host.Expect("show SwordHitEffect(Clone)", "SwordHitEffect(Clone) active pos (1, 1, 1)", "isPlaying=True");
        host.Run("wait 1.1");
        // The pooled hit effect is deactivated again about 1.1 s after it was played.
        host.Expect("show SwordHitEffect(Clone)", "SwordHitEffect(Clone) inactive");

        host.Run("ui DemoDanceButton");
        // The demo buttons set the animator's Mode integer, 2 for the dance and 1 for the walk.
        Assert.Equal(2, TestHost.Get<Animator>("DemoModel").GetInteger("Mode"));
        host.Run("ui DemoWalkButton");
        Assert.Equal(1, TestHost.Get<Animator>("DemoModel").GetInteger("Mode"));

        host.Run("ui WayButton");
        host.Expect("show ArtificialSkillsPanel", "ArtificialSkillsPanel active");
        host.Run("ui WayCancelButton");
        host.Expect("show ArtificialSkillsPanel", "ArtificialSkillsPanel inactive");
    }

    [Fact]
    public void Job28_Footsteps_TheWalkingClipsEventPlaysTheStep()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("hold W");
        var steps = host.Do("wait 1.1").Count(l => l.StartsWith("[Sound] Footstep"));
        host.Run("release W");
        // Each step comes from the walk clip's event: two events in 1.1 s of walking, and none
        // after W is released.
        Assert.Equal(2, steps);
        Assert.DoesNotContain(host.Do("wait 1"), l => l.Contains("Footstep"));
    }

    [Fact]
    public void Job29_Diagnostics_GuiLabelsAndGcTracker()
    {
        var host = TestHost.Start("GoatScene");
        host.Expect("screen", "[GUI] FPS: 60.0", "[GUI] GC Alloc: ", "[GUI] Mono Used: ");
        // The GC tracker logs nothing until its button turns it on.
        Assert.DoesNotContain(host.Do("wait 0.2"), l => l.Contains("[GC Alloc]"));
        host.Run("ui GCTrackerOnButton");
        host.Expect("wait 0.2", "[GC Alloc] ", " son görüldüğünden beri tüm heap ", " byte büyüdü."); // the whole heap's growth, not one script's
        host.Run("ui GCTrackerOffButton");
        Assert.DoesNotContain(host.Do("wait 0.2"), l => l.Contains("[GC Alloc]"));
    }

    [Fact]
    public void Job30_Champion_AbilitiesSpendManaOnlyWhenAffordable()
    {
        var host = TestHost.Start("GoatScene");
        var champ = TestHost.Get<Sampiyonozellıkler>("Champion");
        foreach (var key in new[] { "W", "E", "R" }) host.Run("press " + key);
        host.Expect("show Champion", "mana=50");
        host.Run("press Q");
        // W, E and R spend mana down to 50, and Q then spends the remaining 50.
        host.Expect("show Champion", "mana=0");
        host.Run("press W");
        host.Run("press Q");
        // With no mana left, neither W nor Q spends anything, and the mana stays at 0.
        Assert.Equal(0, champ.mana);
    }

    [Fact]
    public void Job31_AudioPool_SoundsTakeSourcesInTurn()
    {
        var host = TestHost.Start("GoatScene");
        host.Expect("send Hero PlayPotUseEffect", "[Sound] GreenPot");
        host.Expect("send Hero GainExperience 100", "[Sound] LevelUp");
        host.Expect("show AudioManager/AudioSource_0", "clip=\"GreenPot\"", "spatialBlend=0");
        // The two sounds take sources 0 and 1 in turn, and both play as 2D sounds.
        host.Expect("show AudioManager/AudioSource_1", "clip=\"LevelUp\"", "spatialBlend=0"); // a UI sound: 2D
    }

    /// <summary>
    /// The ten pooled sources, by index, read by their object names.
    /// </summary>
    static AudioSource[] Pool() =>
        Enumerable.Range(0, 10).Select(i => TestHost.Get<AudioSource>("AudioManager/AudioSource_" + i)).ToArray();

    [Fact]
    public void AudioPool_ExclusiveStopWrapAndBiteOverlap()
    {
        var host = TestHost.Start("GoatScene");
        var am = AudioManager.Instance;
        var pool = Pool();
        am.PlaySound(am.interactionSound, Vector3.zero, 1f, AudioChannel.PatrickExclusive); // the exclusive ones stop each other
        am.PlaySound(am.pickupSound, Vector3.zero, 1f, AudioChannel.UI);
        am.PlaySound(am.stpatricPanelCancelSound, Vector3.zero, 1f, AudioChannel.PatrickExclusive);
        // The second exclusive sound stopped source 0 but left the UI sound on source 1 playing.
        Assert.True(!pool[0].isPlaying && pool[1].isPlaying && pool[2].isPlaying);
        am.PlaySound(am.interactionSound, Vector3.zero, 1f, AudioChannel.PatrickExclusive);
        // The third exclusive sound stops the one on source 2 and takes source 3.
        Assert.True(!pool[2].isPlaying && pool[1].isPlaying && pool[3].isPlaying);

        for (int i = 4; i < 10; i++) am.PlaySound(am.teleportSound, Vector3.one);
        am.PlaySound(am.levelUpSound, Vector3.one); // the ring wraps to source 0
        // Sources 4 to 9 are taken, so the next sound goes back to source 0.
        Assert.Equal(am.levelUpSound, pool[0].clip);

        // The bite skips its turn while a source still plays a bite.
        Engine.Run(2.5f);
        // Takes sources 1 to 9, so the next turn is source 0.
        for (int i = 1; i < 10; i++) am.PlaySound(am.teleportSound, Vector3.one);
        am.gameObject.SendMessage("HandleSpiderAttackSound", Vector3.zero); // source 0
        // Nine more sounds bring the ring back to source 0, which is still playing the bite, so
        // the next bite is skipped.
        for (int i = 1; i < 10; i++) am.PlaySound(am.pickupSound, Vector3.one);
        am.gameObject.SendMessage("HandleSpiderAttackSound", Vector3.zero);
        Assert.Single(host.Lines, l => l.StartsWith("[Sound] SpiderBite"));
        Engine.Run(0.9f);
        am.gameObject.SendMessage("HandleSpiderAttackSound", Vector3.zero);
        // Another 0.9 s later source 0's bite is no longer playing, and a bite plays again as a 3D
        // sound.
        Assert.Equal(2, host.Lines.Count(l => l.StartsWith("[Sound] SpiderBite")));
        Assert.True(pool[0].isPlaying && pool[0].clip == am.spiderBiteClip && pool[0].spatialBlend == 1f);
    }

    [Fact]
    public void LightSwitcher_SwapsEachInterval()
    {
        var host = TestHost.Start("GoatScene");
        var sun = TestHost.Get<Light>("SunLight");
        var moon = TestHost.Get<Light>("MoonLight");
        host.Run("wait 19.9");
        Assert.True(sun.enabled && !moon.enabled);
        host.Run("wait 0.2");
        Assert.True(!sun.enabled && moon.enabled);
        host.Run("wait 19.8");
        Assert.True(moon.enabled);
        host.Run("wait 0.2");
        // The lights swap every 20 s: the sun is on at 19.9 s, the moon at 20.1 s, the moon still
        // at 39.9 s, and the sun again at 40.1 s.
        Assert.True(sun.enabled && !moon.enabled);
    }

    [Fact]
    public void DistanceEffects_StopAtExactly15()
    {
        var host = TestHost.Start("GoatScene");
        Engine.Find("NearEffect").transform.position = TestHost.Pos("Hero") + new Vector3(15f, 0, 0);
        host.Run("wait 0.05");
        // At exactly 15 m the effect is already stopped, so the edge of the range counts as out.
        Assert.False(Playing("NearEffect"));
    }
}
