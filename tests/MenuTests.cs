/*
 * Walks the two menu scenes through the host. The main menu part covers its music, the play
 * button's loading screen into IntroMenu, and the quit button. The IntroMenu part covers its
 * panels, the item and land viewers, starting GoatScene, and the return to the menu. Each test
 * restarts the host on a scene by name and checks logs, shown objects and component state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job1_MainMenu_MusicPlayLoadsIntroAndQuit()
    {
        var host = TestHost.Start(Scenes.Menu);
        Assert.Contains(host.Lines, l => l.StartsWith("[Sound] IntroMusic"));
        var music = TestHost.Get<AudioSource>("MenuManager");
        host.Expect("show MenuManager", "AudioSource", "loop=True", "MenuScript");
        Assert.True(music.isPlaying && music.loop);

        host.Expect("ui PlayButton", "[Sound] ButtonClick");
        host.Expect("show LoadingPanel", "LoadingPanel active");
        var slider = TestHost.Get<Slider>("LoadingSlider");
        var values = new List<float>();
        // Samples the slider about once per 60 Hz frame until IntroMenu is active, capped at 120
        // samples. A load that never finishes ends the loop and fails the scene check instead of
        // hanging.
        for (int i = 0; i < 120 && Engine.SceneName != "IntroMenu"; i++)
        {
            values.Add(slider.value);
            host.Run("wait 0.017");
        }
        Assert.Equal("IntroMenu", Engine.SceneName);
        Assert.Contains(host.Lines, l => l == "[Scene] IntroMenu loaded");
        Assert.Contains(values, v => v > 0f);
        // Zip pairs each sample with the next, so every neighbouring pair must be non-decreasing
        // and a single drop fails.
        Assert.True(values.Zip(values.Skip(1), (a, b) => b >= a).All(up => up), "slider never goes back");
        // Leaving the menu scene stops its music.
        Assert.False(music.isPlaying);

        host = TestHost.Start("OynaMenuCık");
        host.Run("wait 0.1");
        host.Expect("ui QuitButton", "[Sound] ButtonClick", "[Quit]");
        // The quit request is seen both by the engine flag and by the host.
        Assert.True(Engine.QuitRequested);
        Assert.True(host.Quit);
    }

    [Fact]
    public void Job2_IntroMenu_PanelsViewersPlayAndBack()
    {
        var host = TestHost.Start("IntroMenu");
        host.Run("wait 0.1");
        host.Expect("show ItemPanel", "ItemPanel inactive");
        host.Expect("show LandImage", "LandImage inactive");

        host.Run("ui ItemButton");
        host.Expect("show ItemPanel", "ItemPanel active");
        host.Expect("show MagicPanel", "MagicPanel inactive");
        host.Expect("screen", "ItemTitleText: text=\"Sword\"", "ItemNumberText: text=\"1 / 3\"");
        host.Expect("show SwordModel", "SwordModel active");
        // Previous from item 1 of 3 wraps to 3, and Next from there wraps back to 1.
        host.Run("ui PreviousItemButton");
        host.Expect("screen", "ItemTitleText: text=\"DavutRing\"", "ItemNumberText: text=\"3 / 3\"");
        host.Run("ui NextItemButton");
        host.Expect("screen", "ItemTitleText: text=\"Sword\"", "ItemDescriptionText: text=\"A sharp blade");
        var sword = Engine.Find("SwordModel").transform;
        float before = sword.eulerAngles.y;
        host.Run("drag 200 0");
        // A 200-pixel sideways drag turns the model about y by more than one degree.
        Assert.NotEqual(before, sword.eulerAngles.y, 1);

        // An unknown panel name logs an error and leaves the current panel shown.
        host.Expect("send NavBar OnButtonClick Nowhere", "[Error] Bilinmeyen panel ismi: Nowhere");
        host.Expect("show ItemPanel", "ItemPanel active");

        host.Run("ui LandsButton");
        host.Expect("show LandImage", "LandImage active", "sprite=SpiderForestArt");
        host.Run("ui PreviousLandButton");
        host.Expect("screen", "LandTitleText: text=\"RedGateRuins\"", "LandNumberText: text=\"3 / 3\"");
        host.Run("ui NextLandButton");
        host.Expect("screen", "LandTitleText: text=\"SpiderForest\"", "LandNumberText: text=\"1 / 3\"");
        host.Run("ui MagicButton");
        host.Expect("show LandImage", "LandImage inactive");
        host.Expect("show SwordModel", "SwordModel inactive");

        host.Run("ui PlayGameButton");
        host.Expect("show LoadingGamePanel", "LoadingGamePanel active");
        host.Expect("show NavBar", "NavBar inactive");
        // Two seconds after Play, GoatScene is the active scene.
        host.Run("wait 2");
        Assert.Equal("GoatScene", Engine.SceneName);

        host = TestHost.Start("IntroMenu");
        host.Run("wait 0.1");
        host.Expect("ui QuitGameButton", "[Scene] " + Scenes.Menu + " loaded");
    }
}
