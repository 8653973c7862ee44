using UnityEngine;
using static Build;

/// <summary>The first scene: main menu with looping intro music, Play (loads "IntroMenu" behind a loading bar) and Quit.</summary>
public static class MenuScene
{
    public static void Build()
    {
        MainCamera(new Vector3(0, 1, -10), new Vector3(0, 1, 0));
        Events();

        var canvas = UiCanvas("MenuCanvas").gameObject;
        UiImage("MenuBackground", canvas, Pic("MenuBackgroundArt"));
        UiText("MenuTitleText", canvas, "Goat Game");
        var play = UiButton("PlayButton", canvas, "Play");
        var quit = UiButton("QuitButton", canvas, "Quit Game");
        var loading = Panel("LoadingPanel", canvas, false);
        var loadingImage = UiImage("LoadingImage", loading, Pic("LoadingArt"));
        var slider = UiSlider("LoadingSlider", loading);

        // MenuScript adds the Play/Quit listeners itself in Start; its object carries the music source.
        var manager = Obj("MenuManager");
        Source(manager);
        var menu = manager.AddComponent<MenuScript>();
        menu.playButton = play.gameObject;
        menu.quitButton = quit.gameObject;
        menu.loadingPanel = loading;
        menu.loadingSlider = slider;
        menu.loadingImage = loadingImage;
        menu.introMusic = Clip("IntroMusic", 120f);
        menu.buttonClickSound = Clip("ButtonClick", 0.2f);
    }
}
