using UnityEngine;

/// <summary>Registers every scene the scripts load, by the names they use.</summary>
public static class Scenes
{
    public const string Menu = "A-SceenGoat/Scenes/OynaMenuCık";

    public static void RegisterAll()
    {
        Engine.RegisterScene(Menu, MenuScene.Build);
        Engine.RegisterScene("OynaMenuCık", MenuScene.Build);
        Engine.RegisterScene("IntroMenu", IntroScene.Build);
        Engine.RegisterScene("GoatScene", GoatScene.Build);
    }
}
