/*
 * Builds the intro menu scene in code: a canvas holding a nav bar, three content panels, item and
 * lands viewers, Play and Back buttons, and a hidden loading panel. Item and land data come from
 * local tuple tables. They are copied into parallel arrays on the viewers, so index i of each
 * array describes the same entry. The three panels are handed to both IntroNavBarScript and
 * IntroMenuManager, which both keep references to the same objects.
 */
using UnityEngine;
using static Build;

/// <summary>"IntroMenu": nav bar over the Magic/Item/Lands panels, item viewer with turnable models, lands viewer,
/// Play (loads "GoatScene" behind the loading bar) and Quit (back to the main menu).</summary>
public static class IntroScene
{
    public static void Build()
    {
        MainCamera(new Vector3(0, 1, -5), new Vector3(0, 1, 0));
        Events();
        var canvas = UiCanvas("IntroCanvas").gameObject;

        // Nav bar: each button calls OnButtonClick with its own name, as set in the editor.
        var navBar = Obj("NavBar", canvas);
        var nav = navBar.AddComponent<IntroNavBarScript>();
        foreach (var name in new[] { "MagicButton", "ItemButton", "LandsButton" })
            UiButton(name, navBar, name.Replace("Button", ""), nav, "OnButtonClick", name);

        var magicPanel = Panel("MagicPanel", canvas);
        UiText("MagicText", magicPanel, "Magic: rock, fire, rain, electric and firing spells, cast with the staff.");

        // Item viewer: the controller sits on the panel, so closing the panel hides the models.
        var itemPanel = Panel("ItemPanel", canvas);
        var models = Obj("ItemModels", null, new Vector3(0, 1, 0));
        // Each row is a name and a description. The name also names the model (name + "Model") and
        // the info asset (name + "Info").
        var items = new[]
        {
            ("Sword", "A sharp blade; its damage grows with every level."),
            ("MagicStaff", "Channels the spells of the goat's land."),
            ("DavutRing", "Pushes the spiders away from its bearer."),
        };
        var viewer = itemPanel.AddComponent<ItemPanelController>();
        viewer.itemPanel = itemPanel;
        // Both arrays are sized from the table, so adding a row adds one model and one info
        // together.
        viewer.items = new GameObject[items.Length];
        viewer.itemInfos = new ItemInfo[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            viewer.items[i] = Obj(items[i].Item1 + "Model", models);
            var info = So<ItemInfo>(items[i].Item1 + "Info");
            info.itemName = items[i].Item1;
            info.itemDescription = items[i].Item2;
            viewer.itemInfos[i] = info;
        }
        viewer.titleText = UiText("ItemTitleText", itemPanel);
        viewer.descriptionText = UiText("ItemDescriptionText", itemPanel);
        viewer.numberText = UiText("ItemNumberText", itemPanel);
        UiButton("NextItemButton", itemPanel, ">", viewer, "ShowNextItem");
        UiButton("PreviousItemButton", itemPanel, "<", viewer, "ShowPreviousItem");

        // Lands viewer: the controller stays active so the image follows the panel.
        var landsPanel = Panel("LandsPanel", canvas);
        var landImage = UiImage("LandImage", canvas);
        var lands = Obj<LandsPanelController>("LandsViewer");
        lands.landsPanel = landsPanel;
        lands.landImageUI = landImage;
        var landData = new[]
        {
            ("SpiderForest", "The spiders' nest lies deep among its trees."),
            ("GoatMeadow", "Where the old goat waits by the gates."),
            ("RedGateRuins", "Only a key opens the red gate."),
        };
        lands.lands = new LandInfo[landData.Length];
        for (int i = 0; i < landData.Length; i++)
        {
            // Each land's asset takes the land's key as its name, and its picture is Pic(key +
            // "Art").
            var land = So<LandInfo>(landData[i].Item1);
            land.landName = landData[i].Item1;
            land.landStory = landData[i].Item2;
            land.landImage = Pic(landData[i].Item1 + "Art");
            lands.lands[i] = land;
        }
        lands.titleText = UiText("LandTitleText", landsPanel);
        lands.descriptionText = UiText("LandStoryText", landsPanel);
        lands.numberText = UiText("LandNumberText", landsPanel);
        // One Navigate method serves both buttons, with a step of +1 or -1.
        UiButton("NextLandButton", landsPanel, ">", lands, "Navigate", 1);
        UiButton("PreviousLandButton", landsPanel, "<", lands, "Navigate", -1);

        // Play / Quit get their listeners from IntroMenuManager.Start.
        var play = UiButton("PlayGameButton", canvas, "Play");
        // The quit button is labelled "Back".
        var quit = UiButton("QuitGameButton", canvas, "Back");
        var loading = Panel("LoadingGamePanel", canvas, false);
        var manager = Obj<IntroMenuManager>("IntroManager");
        manager.playGameButton = play.gameObject;
        manager.quitGameButton = quit.gameObject;
        manager.loadingGamePanel = loading;
        manager.loadingGameImage = UiImage("LoadingGameImage", loading, Pic("LoadingGameArt"));
        manager.loadingGameSlider = UiSlider("LoadingGameSlider", loading);
        manager.navBar = navBar;
        manager.magicPanel = magicPanel;
        manager.itemPanel = itemPanel;
        manager.landsPanel = landsPanel;
        // The nav bar gets the same three panels as the manager.
        nav.magicPanel = magicPanel;
        nav.itemPanel = itemPanel;
        nav.landsPanel = landsPanel;
    }
}
