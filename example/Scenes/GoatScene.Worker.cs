using UnityEngine;
using static Build;

/// <summary>
/// "GoatScene", worker part (issue 8, jobs 18-20): the worker Olric (WorkerController, WorkerHammer), its
/// prefab for the hero's WorkerTeleportSystem, the build manager (GroundPlacementController) with the worker
/// panel's build buttons, the four production buildings (farm, gathering, mine, blacksmith) as prefabs, a wall,
/// and the click handler for the buildings' remove signs (colliders tagged "RemoveButton").
/// Layout: the worker stands at (6, 0, 4), right of the hero and in view; the wall stands at (-2, 0, 7).
/// Free ground to build on, in view (screen point for `mouse`): (12, 0, 11) at 1483 715, (8, 0, 20) at 1214 795,
/// (20, 0, 12) at 1797 727, (14, 0, 4) at 1821 595. Nearer ground on the right lies behind the red gate's trigger.
/// Production items are pickups: walking into them fills the resource inventory (SCInventory1).
/// The build manager's prefabs are plain previews of the buildings (same name, root box and look, none of their scripts);
/// it makes one hidden preview of each when the scene starts, so a built root is the second of its name
/// (`FarmBuilding(Clone)#2`), while its parts are the only ones (`FarmDeleteButton`).
/// </summary>
public static partial class GoatScene
{
    public static GameObject Worker, WorkerPrefab, Wall;
    public static WorkerController WorkerControl;
    public static WorkerHammer WorkerBuilder;
    public static GroundPlacementController BuildManager;
    /// <summary>The buildings in build-button order (WorkerHammer's; GroundPlacementController has their previews in it).</summary>
    public static GameObject[] Buildings;

    static partial void BuildWorker()
    {
        var camera = Engine.Find("MainCamera").GetComponent<Camera>();
        var walk = Controller("Worker");
        Anim(walk, "WorkerWalk", 1f, "isWalkWorker", true);
        Anim(walk, "WorkerHammering", 1f, "isBuilding", true);

        // WorkerHammer hands the scene worker to each building it makes.
        Buildings = new[] { WorkerFarm(), WorkerGathering(), WorkerMining(), WorkerKatana() };
        WorkerPrefab = Prefab("WorkerPrefab");
        WorkerSetup(WorkerPrefab, camera, walk).buildingPrefabs = Buildings;

        Worker = Obj("Worker", null, new Vector3(6, 0, 4));
        WorkerBuilder = WorkerSetup(Worker, camera, walk);
        WorkerBuilder.buildingPrefabs = Buildings;
        WorkerControl = Worker.GetComponent<WorkerController>();

        // Olric's teleport (F once Olric is chosen).
        HeroController.workerPrefab = WorkerPrefab;
        Serialized(HeroController, "teleportSystem", Hero.AddComponent<WorkerTeleportSystem>());

        // Build manager and the worker panel's build buttons (StartPlacement(i), as set in the editor).
        var manager = Obj("BuildManager");
        BuildManager = manager.AddComponent<GroundPlacementController>();
        Serialized(BuildManager, "placeableObjectPrefabs", System.Array.ConvertAll(Buildings, WorkerPreview));
        Serialized(BuildManager, "worker", WorkerBuilder);
        Serialized(BuildManager, "invalidMaterial", Mat("InvalidMaterial"));
        var labels = new[] { "Farm", "Gathering", "Mining", "Katana" };
        for (int i = 0; i < labels.Length; i++)
            UiButton("Build" + labels[i] + "Button", WorkerPanel, labels[i], BuildManager, "StartPlacement", i);

        var remover = Obj<RaycastClickHandler>("RemoveClickHandler");
        remover.mainCamera = camera;
        remover.workerHammer = WorkerBuilder;

        // The wall's pivot is its centre, so `point Wall` aims over the door's trigger in front of it.
        Wall = Obj("Wall", null, new Vector3(-2, 1, 7));
        Box(Wall, new Vector3(4, 2, 0.5f));
        WorkerLook(Wall);
        var wall = Wall.AddComponent<WallScript>();
        wall.deleteButtonSound = Clip("WallDelete", 0.5f);
        wall.canvasWallObject = UiCanvas("WallCanvas", Wall).gameObject;
        UiButton("WallDeleteButton", wall.canvasWallObject, "Delete", wall, "DeleteObject");
    }

    static WorkerHammer WorkerSetup(GameObject go, Camera camera, RuntimeAnimatorController walk)
    {
        Box(go, new Vector3(0.8f, 1.8f, 0.8f), new Vector3(0, 0.9f, 0));
        WorkerLook(go);
        Source(go);
        AnimatorOn(go, walk);
        var control = go.AddComponent<WorkerController>();
        control.mainCamera = camera;
        control.selectSound = Clip("WorkerSelect", 0.5f);
        control.invalidMoveSound = Clip("WorkerInvalidMove", 0.5f);
        control.workerPanelPrefab = WorkerPanel;
        control.skillPanel = MagicPanel;
        var hammer = go.AddComponent<WorkerHammer>();
        hammer.buildTime = 3f;
        return hammer;
    }

    static void WorkerLook(GameObject go)
    {
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(go.name + "Material") };
    }

    /// <summary>A building prefab: the root's box is its footprint (WorkerHammer.CanBuildHere sizes by it).</summary>
    static GameObject WorkerBuilding(string name, Vector3 size)
    {
        var root = Prefab(name);
        Box(root, size, new Vector3(0, size.y / 2, 0));
        WorkerLook(root);
        return root;
    }

    /// <summary>A building's preview for the build manager: its name, root box and look, and none of its scripts.</summary>
    static GameObject WorkerPreview(GameObject building)
    {
        var box = building.GetComponent<BoxCollider>();
        var preview = Prefab(building.name);
        Box(preview, box.size, box.center);
        preview.AddComponent<MeshRenderer>().sharedMaterials = building.GetComponent<MeshRenderer>().sharedMaterials;
        return preview;
    }

    /// <summary>The building's menu: a canvas (hidden by its script at start) with Take and Delete.</summary>
    static GameObject WorkerCanvas(string prefix, GameObject parent, Object script, Object deleteTarget, string delete)
    {
        var canvas = UiCanvas(prefix + "Canvas", parent).gameObject;
        UiButton(prefix + "TakeButton", canvas, "Take", script, "OnTakeButtonClicked");
        UiButton(prefix + "DeleteButton", canvas, "Delete", deleteTarget, delete);
        return canvas;
    }

    /// <summary>The villager working inside: an animator whose clip loops while the script's bool is on.</summary>
    static void WorkerVillager(string name, GameObject parent, string parameter)
    {
        var c = Controller(name);
        Anim(c, name + "Working", 1f, parameter, true);
        AnimatorOn(Obj(name, parent, new Vector3(0.5f, 0, 0)), c);
    }

    /// <summary>A sign above the building, tagged "RemoveButton": a click on it (RaycastClickHandler) or its
    /// OnClicked removes the building through the worker.</summary>
    static RemoveWorkerButton WorkerRemoveSign(string name, GameObject building, Vector3 pos)
    {
        var sign = Obj(name, building, pos);
        sign.tag = "RemoveButton";
        Box(sign, new Vector3(0.6f, 0.4f, 0.2f));
        var remove = sign.AddComponent<RemoveWorkerButton>();
        remove.builtObject = building;
        return remove;
    }

    /// <summary>What a building makes: a pickup of that item (Farm, Gold, Sack go to the resource inventory).</summary>
    static GameObject WorkerProduct(string name, string item)
    {
        var p = Prefab(name);
        Box(p, new Vector3(0.6f, 1f, 0.6f), new Vector3(0, 0.5f, 0), true);
        p.AddComponent<ItemPickup>().Item = Items[item];
        return p;
    }

    /// <summary>Farm: a 6x6 field (root box) with the barn ("Farm", FarmScript) at its back, beside the
    /// "FarmArea" and "OlricVillagerBuilder/BuildPosition" it looks for; plots grow on the field's front.</summary>
    static GameObject WorkerFarm()
    {
        var root = WorkerBuilding("FarmBuilding", new Vector3(6, 0.2f, 6));
        var barn = Obj("Farm", root, new Vector3(0, 1, 2));
        Box(barn, new Vector3(3, 2, 1));
        WorkerLook(barn);
        var farm = barn.AddComponent<FarmScript>();
        farm.farmPrefab = WorkerProduct("FarmPlot", "Farm");
        farm.spawnPointFarm = Obj("FarmSpawnPoint", barn, new Vector3(-2, -1, -4.5f)).transform;
        farm.stopFarmingSound = Clip("FarmStop", 1f);
        farm.spawnSound = Clip("FarmSpawn", 0.5f);
        farm.deleteButtonSound = Clip("BuildingDelete", 0.5f);
        farm.inventory = ResourceInventory;
        WorkerVillager("FarmVillager", barn, "isFarming");
        farm.canvasfarmObject = WorkerCanvas("Farm", barn, farm, farm, "DeleteObject");
        Obj("FarmArea", root, new Vector3(0, 0, -1.5f));
        Obj("BuildPosition", Obj("OlricVillagerBuilder", root, new Vector3(2.5f, 0, 2)));
        WorkerRemoveSign("FarmRemoveButton", root, new Vector3(0, 2.5f, 2));
        return root;
    }

    /// <summary>Gathering: sacks in one row to its right (items are triggers: in front they would catch the clicks).</summary>
    static GameObject WorkerGathering()
    {
        var root = WorkerBuilding("GatheringBuilding", new Vector3(3, 2, 3));
        var gather = root.AddComponent<GatheringScript>();
        gather.gatherItemPrefab = WorkerProduct("SackItem", "Sack");
        gather.spawnPointSack = Obj("GatheringSpawnPoint", root, new Vector3(2.5f, 0, 1)).transform;
        gather.spawnSoundSack = Clip("SackSpawn", 0.5f);
        gather.stopGatheringSound = Clip("GatheringStop", 1f);
        gather.deleteButtonSound = Clip("BuildingDelete", 0.5f);
        gather.inventory = ResourceInventory;
        WorkerVillager("GatheringVillager", root, "isGathering");
        gather.canvasGatherObject = WorkerCanvas("Gathering", root, gather, gather, "DeleteObject");
        WorkerRemoveSign("GatheringRemoveButton", root, new Vector3(0, 2.5f, 0));
        return root;
    }

    /// <summary>Mine: gold to its right and towards the camera. MiningScript has no DeleteObject: its Delete button calls
    /// the building's RemoveWorkerButton, which removes it the same way.</summary>
    static GameObject WorkerMining()
    {
        var root = WorkerBuilding("MiningBuilding", new Vector3(3, 2, 3));
        var mine = root.AddComponent<MiningScript>();
        mine.goldPrefab = WorkerProduct("GoldItem", "Gold");
        mine.spawnPointGold = Obj("MiningSpawnPoint", root, new Vector3(2.5f, 0, 1.5f)).transform;
        mine.spawnSound = Clip("GoldSpawn", 0.5f);
        mine.stopGoldingSound = Clip("MiningStop", 1f);
        mine.deleteButtonSound = Clip("BuildingDelete", 0.5f);
        mine.inventory = ResourceInventory;
        WorkerVillager("MiningVillager", root, "isMining");
        var remove = WorkerRemoveSign("MiningRemoveButton", root, new Vector3(0, 2.5f, 0));
        mine.canvasGoldObject = WorkerCanvas("Mining", root, mine, remove, "OnClicked");
        return root;
    }

    /// <summary>Blacksmith: swords in rows of five beside it. KatanaScript has no DeleteObject either.</summary>
    static GameObject WorkerKatana()
    {
        var root = WorkerBuilding("KatanaBuilding", new Vector3(3, 2, 3));
        var katana = root.AddComponent<KatanaScript>();
        katana.sowrdItemPrefab = WorkerProduct("SwordItem", "Sword");
        katana.SpawnPointSword = Obj("KatanaSpawnPoint", root, new Vector3(2.5f, 0, -1)).transform;
        katana.spawnKatanaSound = Clip("KatanaSpawn", 0.5f);
        katana.stopKatanaSound = Clip("KatanaStop", 1f);
        katana.deleteButtonSound = Clip("BuildingDelete", 0.5f);
        katana.inventory = ResourceInventory;
        WorkerVillager("KatanaVillager", root, "isBlackSmithHammer");
        var remove = WorkerRemoveSign("KatanaRemoveButton", root, new Vector3(0, 2.5f, 0));
        katana.canvasObject = WorkerCanvas("Katana", root, katana, remove, "OnClicked");
        return root;
    }
}
