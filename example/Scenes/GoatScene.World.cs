using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// GoatScene, issue 7 (jobs 17, 22-25, 27): missions with their list and details panel, the red gate and the
/// paradox field with a pushable crate, the door, the goat, readables and the tooltip, the stairs.
/// The hero starts at the origin; the camera looks along +z, so W walks +z and D walks +x.
/// Layout: the lost rose (0, 3) and the bell (-2, 3) north; D lane the red gate (5, 0) and a key (8, 0); S lane the
/// door (0, -4); S+D the goat (11, -11); W+A the signs (-5, 5), (-10, 5); S+A the paradox field (-8, -8), its
/// crates by (-16, -8); W+D the stairs (15, 15). (The wall at (-2, 7) and the dark spider stand north.)
/// </summary>
public static partial class GoatScene
{
    public static MissionManager Missions;
    public static MissionUICreator MissionUi;
    public static Mission RoseMission, BellMission, MushroomMission;
    public static RedGateScript RedGate;
    public static GameObject PushCrate, HeavyCrate;
    public static STInteractionWithGoat Goat;
    public static StairBuilder Stairs;

    static partial void BuildWorld()
    {
        WorldMissions();
        WorldGates();
        WorldDoorAndGoat();
        WorldReadables();
        WorldStairs();
    }

    static void WorldMissions()
    {
        var bell = So<Item>("Bell");
        bell.id = 40; bell.itemName = "Bell"; bell.itemType = Item.ItemType.Parchment;
        bell.additionalInfo = "The goat's bell."; bell.itemIcon = Pic("BellItemIcon");

        var manager = Obj("MissionManager");
        Missions = manager.AddComponent<MissionManager>();
        Missions.audioSource = Source(manager);
        HeroController.missionManager = Missions;

        // Find targets in the world: the rose goes when found, the bell stays (persistent).
        WorldTarget("LostRose", new Vector3(0, 0, 3), Items["Rose"], false);
        WorldTarget("GoatBell", new Vector3(-2, 0, 3), bell, true);
        WorldTarget("GoldenMushroom", new Vector3(13, 0, -13), Items["Mushroom"], false);
        RoseMission = WorldMission("RoseMission", 1, "Find the Rose", "A rose was lost on the path north of you.\nBring it back.", 0, 120f, 100, Items["Rose"], Items["Potion"]);
        BellMission = WorldMission("BellMission", 2, "Ring the Bell", "The goat's bell lies west of the rose.\nBe quick!", 0, 5f, 50, bell, Items["Key"]);
        MushroomMission = WorldMission("MushroomMission", 3, "Golden Mushroom", "Only a seasoned hero finds the golden mushroom behind the goat.", 1, 60f, 150, Items["Mushroom"], Items["Hat"]);
        var accept = Clip("MissionAccept", 1f);
        var defeat = Clip("MissionDefeated", 1f);
        var complete = Clip("MissionComplete", 1.5f);
        foreach (var m in new[] { RoseMission, BellMission, MushroomMission })
        {
            m.missionAcceptSound = accept;
            m.missionDefeatedSound = defeat;
            m.completeMissionSound = complete;
        }

        // The list: one row per mission under the hero canvas (details panels open on the canvas root). The rows are
        // all "MissionRow(Clone)", in mission order: `DetailButton#3` is the third row's button.
        var panel = Panel("MissionPanel", Canvas);
        var list = Obj("MissionList", panel);

        var row = Prefab("MissionRow");
        row.AddComponent<Image>();
        UiTmp("MissionID", row);
        UiImage("MissionIcon", row);
        UiTmp("MissionName", row);
        var detail = UiButton("DetailButton", row, "Details");
        var handler = detail.gameObject.AddComponent<MissionButtonHandler>();
        handler.detailButton = detail;
        handler.lockIconImage = UiImage("LockIcon", row);
        handler.openLockIcon = Pic("OpenLockIcon");
        handler.closedLockIcon = Pic("ClosedLockIcon");
        detail.onClick.AddPersistentListener(handler, "OnDetailButtonClick");

        var details = Prefab("MissionDetailsPanel");
        details.AddComponent<Image>();
        var d = details.AddComponent<MissionDetailsPanelHandler>();
        d.missionNameText = UiTmp("MissionTitleText", details);
        d.missionIconImage = UiImage("MissionIconImage", details);
        var scroll = Obj("MissionDescriptionScroll", details);
        var content = Obj("MissionDescriptionContent", scroll).AddComponent<RectTransform>();
        d.missionDescriptionText = UiTmp("MissionDescriptionText", content.gameObject);
        var scroller = scroll.AddComponent<ScrollViewManager>();
        scroller.missionDescriptionText = d.missionDescriptionText;
        scroller.contentRect = content;
        d.missionTimerText = UiTmp("MissionTimerText", details);
        d.missionStatusText = UiTmp("MissionStatusText", details);
        d.acceptButton = UiButton("MissionAcceptButton", details, "Accept");
        d.closeButton = UiButton("MissionCloseButton", details, "Close");

        MissionUi = Obj<MissionUICreator>("MissionUICreator");
        MissionUi.missionRowPrefab = row;
        MissionUi.missionListContent = list.transform;
        MissionUi.missions = new[] { RoseMission, BellMission, MushroomMission };
        MissionUi.missionDetailsPanelPrefab = details;
        MissionUi.ch40Controller = HeroController;
        MissionUi.missionManager = Missions;
        HeroController.missionUICreator = MissionUi;
    }

    /// <summary>A trigger box on the "Ignore Raycast" layer, so it neither blocks the pointer nor clicks.</summary>
    static void WorldTrigger(GameObject go, Vector3 size, Vector3 center)
    {
        Box(go, size, center, true);
        go.layer = 2;
    }

    static void WorldTarget(string name, Vector3 pos, Item item, bool persistent)
    {
        var go = Obj(name, null, pos);
        WorldTrigger(go, new Vector3(0.6f, 1f, 0.6f), new Vector3(0, 0.5f, 0));
        var target = go.AddComponent<ItemController>();
        target.Item = item;
        target.isPersistent = persistent;
    }

    static Mission WorldMission(string asset, int id, string name, string text, int level, float duration, int exp, Object target, Object gift)
    {
        var m = So<Mission>(asset);
        m.missionId = id;
        m.missionName = name;
        m.missionDescription = text;
        m.missionIcon = Pic(m.name + "Icon");
        m.missionRequirements = level;
        m.missionDuration = duration;
        m.missionRewardExp = exp;
        m.missionType = MissionType.Find;
        m.targetObject = target;
        m.missionGift = gift;
        return m;
    }

    static void WorldGates()
    {
        // Red gate on the D lane: walking in with a Key uses it and teleports to RedGateOut; a key lies beyond it.
        var gate = Obj("RedGate", null, new Vector3(5, 0, 0));
        WorldTrigger(gate, new Vector3(1f, 3f, 3f), new Vector3(0, 1.5f, 0));
        RedGate = gate.AddComponent<RedGateScript>();
        RedGate.redGateOUTpoint = Obj("RedGateOut", null, new Vector3(8, 0, -6)).transform;
        var key = Obj("GateKeyPickup", null, new Vector3(8, 0, 0));
        WorldTrigger(key, new Vector3(0.6f, 1f, 0.6f), new Vector3(0, 0.5f, 0));
        key.AddComponent<ItemPickup>().Item = Items["Key"];
        Hero.AddComponent<PlayerInteractionHandler>();

        // Paradox field: teleports the hero to ParadoxOut and turns pushing on; the crate north of it is on
        // the push layer, the one west of it is not.
        const int pushLayer = 10;
        LayerMask.SetLayerName(pushLayer, "Push");
        var push = Hero.AddComponent<BasicRigidBodyPush>();
        push.pushLayers = 1 << pushLayer;
        var field = Obj("ParadoxField", null, new Vector3(-8, 0, -8));
        WorldTrigger(field, new Vector3(2f, 3f, 2f), new Vector3(0, 1.5f, 0));
        var paradox = field.AddComponent<ParadoxesOnCollision>();
        paradox.player = Hero;
        paradox.teleportPoint = Obj("ParadoxOut", null, new Vector3(-16, 0, -8));
        PushCrate = WorldCrate("PushCrate", new Vector3(-16, 0, -6), pushLayer);
        HeavyCrate = WorldCrate("HeavyCrate", new Vector3(-18, 0, -8), 0);
    }

    static GameObject WorldCrate(string name, Vector3 pos, int layer)
    {
        var crate = Obj(name, null, pos);
        crate.layer = layer;
        Box(crate, Vector3.one, new Vector3(0, 0.5f, 0));
        crate.AddComponent<Rigidbody>();
        return crate;
    }

    static void WorldDoorAndGoat()
    {
        // Door on the S lane: its trigger reaches 2.5 around it, it opens within 2.
        var door = Obj("Door", null, new Vector3(0, 0, -4));
        WorldTrigger(door, new Vector3(5f, 3f, 5f), new Vector3(0, 1.5f, 0));
        Obj("DoorLeaf", door, new Vector3(0.5f, 1f, 0));
        door.AddComponent<DoorControl>().ch40ControllerObject = Hero;

        // Goat south-east; its panel (with its own AudioSource) starts hidden.
        Goat = Obj<STInteractionWithGoat>("Goat", null, new Vector3(11, 0, -11));
        var panel = Panel("StPatrickPanel", Canvas, false);
        panel.AddComponent<StPatrickPanelManager>();
        Source(panel);
        UiText("StPatrickText", panel, "Happy St. Patrick's Day from the goat!");
        Goat.stpatrickPanelManager = panel;
        Goat.interactionEffectPrefab = EffectPrefab("GoatInteractionEffect", 3f, 1f);
    }

    static void WorldReadables()
    {
        var reader = Hero.AddComponent<ReadInterActionInfo>();
        reader.infoCanvas = UiCanvas("ReadInfoCanvas");
        reader.titleText = UiTmp("ReadInfoTitle", reader.infoCanvas.gameObject);
        reader.descriptionText = UiTmp("ReadInfoDescription", reader.infoCanvas.gameObject);
        WorldReadable("OldSign", new Vector3(-5, 0, 5), "Old Sign", "East: the red gate. South: the door.\nSouth-east: the goat.");
        WorldReadable("StoneTablet", new Vector3(-10, 0, 5), "Stone Tablet", "Who walks into the paradox wakes up to reality.");

        // Hovering the rose bush (solid, with an item) shows the tooltip with the item's name and info.
        var bush = Obj("RoseBush", null, new Vector3(3, 0, 3));
        Box(bush, Vector3.one, new Vector3(0, 0.5f, 0));
        var info = bush.AddComponent<ObjectInfo>();
        info.objeNameTitle = "Rose Bush";
        info.objeDescription = "Roses grow here.";
        info.item = Items["Rose"];
        var tooltip = Obj<TooltipUI>("TooltipUI", Canvas);
        tooltip.tooltipPanel = Panel("TooltipPanel", tooltip.gameObject);
        tooltip.titleText = UiTmp("TooltipTitle", tooltip.tooltipPanel);
        tooltip.messageText = UiTmp("TooltipMessage", tooltip.tooltipPanel);
    }

    static void WorldReadable(string name, Vector3 pos, string title, string text)
    {
        var go = Obj(name, null, pos);
        WorldTrigger(go, new Vector3(3f, 3f, 3f), new Vector3(0, 1.5f, 0));
        var info = go.AddComponent<ObjectInfo>();
        info.objeNameTitle = title;
        info.objeDescription = text;
    }

    static void WorldStairs()
    {
        // C inside the trigger builds the spiral around StairStart; shorter whirlwind and respawn than the defaults.
        var go = Obj("StairBuilder", null, new Vector3(15, 0, 15));
        WorldTrigger(go, new Vector3(4f, 3f, 4f), new Vector3(0, 1.5f, 0));
        var step = Prefab("StairStep");
        Box(step, new Vector3(3f, 0.3f, 1.5f), new Vector3(0, 0.15f, 0));
        Stairs = go.AddComponent<StairBuilder>();
        Stairs.stepPrefab = step;
        Stairs.startPoint = Obj("StairStart", go).transform;
        Stairs.rotateDuration = 4f;
        Stairs.whirlwindTime = 8f;
        Stairs.respawnDelay = 5f;
    }
}
