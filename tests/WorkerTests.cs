/*
 * Exercises the worker in GoatScene: selecting and moving it, teleporting it to the hero, placing
 * building previews, constructing and deleting buildings, and the production buildings' spawns and
 * resource costs. Mouse input is faked by projecting world points through Camera.main to screen
 * positions. Build buttons are reached by selecting the worker first so its panel is shown. Built
 * skips placement and calls BuildingStructure directly with a shortened build time.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 18-20 (worker, building, production) through the example's GoatScene, and the rules they rest on.</summary>
public class WorkerTests
{
    static void Aim(Host h, float x, float z)
    {
        var s = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
        // InvariantCulture keeps a dot as the decimal separator, so the command parses the same
        // under any machine locale. The depth s.z is dropped.
        h.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y));
    }

    /// <summary>Selects the worker (its panel shows the build buttons) and clicks that build button.</summary>
    static void Press(Host h, string button)
    {
        h.Run("point Worker");
        h.Run("click");
        // A click on a non-interactable button logs an ignored line. Asserting that none appears
        // shows the build button really took the click.
        Assert.DoesNotContain(h.Do("ui " + button), l => l.Contains("ignored"));
        h.Run("mouse 960 100"); // off the worker, down where the panel is
    }

    /// <summary>
    /// Compares by distance rather than per component, so the tolerance bounds the whole 3D error.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// First throws if no resource slot holds the named item, so a wrong name fails loudly instead
    /// of counting zero.
    /// </summary>
    static int Count(string item) => GoatScene.ResourceInventory.slotDataList.First(s => s.item.itemName == item).itemCount;

    /// <summary>The worker builds building i at (x, 0, z) facing +z, quickly.</summary>
    static GameObject Built(Host h, int i, float x, float z)
    {
        // Build time is cut to 0.1 s so the 0.2 s wait below covers construction.
        GoatScene.WorkerBuilder.buildTime = 0.1f;
        GoatScene.WorkerBuilder.BuildingStructure(i, new Vector3(x, 0, z), Quaternion.identity);
        h.Run("wait 0.2");
        return Engine.LiveObjects().Last(g => g.name == GoatScene.Buildings[i].name + "(Clone)"); // after the hidden preview
    }

    [Fact]
    public void Job18_WorkerIsSelectedWalksAndIsBroughtByOlric()
    {
        var h = TestHost.Start("GoatScene");
        var worker = GoatScene.WorkerControl;
        h.Run("point Worker");
        h.Expect("click", "[Sound] WorkerSelect");
        Assert.True(worker.IsSelected);
        Assert.True(GoatScene.WorkerPanel.activeSelf);
        // A move click with the cursor still on the worker plays the invalid-move sound. Aiming at
        // ground first makes the same click valid.
        h.Expect("click 1", "[Sound] WorkerInvalidMove");
        Aim(h, 11, 6);
        h.Run("click 1");
        // 2.5 s of walking must bring it within 0.15 of the target.
        h.Run("wait 2.5");
        Near(new Vector3(11, 0, 6), worker.transform.position, 0.15f);
        // Clicking empty ground low on the screen deselects the worker and hides its panel.
        h.Run("mouse 960 100");
        h.Run("click");
        Assert.False(worker.IsSelected);
        Assert.False(GoatScene.WorkerPanel.activeSelf);

        // Before Olric is chosen, F leaves the worker where it is.
        h.Run("press F");
        Near(new Vector3(11, 0, 6), worker.transform.position, 0.15f);
        h.Run("send Hero OnOptionSelected Olric");
        h.Expect("press F", "[Sound] Teleport", "Worker ışınlandı");
        // The teleport puts the worker 3 units along +x from the hero.
        Near(GoatScene.Hero.transform.position + new Vector3(3, 0, 0), worker.transform.position);
        h.Run("wait 4.5"); // within the 5 s cooldown F does nothing
        Assert.DoesNotContain(h.Do("press F"), l => l.Contains("ışınlandı"));
    }

    [Fact]
    public void Job19_BuildButtonPlacesAPreviewTheWorkerBuildsAndDeleteRemoves()
    {
        var h = TestHost.Start("GoatScene");
        // A preview runs none of its building's scripts: nothing is made before the worker builds.
        int mark = h.Lines.Count;
        // Each build button's preview is left standing for 4 s, then cancelled with Escape.
        foreach (var b in new[] { "Farm", "Gathering", "Mining", "Katana" })
        {
            Press(h, "Build" + b + "Button");
            h.Run("wait 4");
            h.Run("press Escape");
        }
        Assert.DoesNotContain(h.Lines.Skip(mark), l => l.Contains("Spawn"));

        Press(h, "BuildFarmButton");
        var preview = Engine.Find("FarmBuilding(Clone)");
        var look = preview.GetComponent<MeshRenderer>();
        Aim(h, 6, 7); // the 6x6 field would cover the worker's feet
        Near(new Vector3(6, 0, 7), preview.transform.position);
        // An invalid spot gives the preview InvalidMaterial, while a free spot shows the
        // building's own material.
        Assert.Equal("InvalidMaterial", look.sharedMaterial.name);
        Aim(h, 12, 11);
        Near(new Vector3(12, 0, 11), preview.transform.position);
        Assert.Equal("FarmBuildingMaterial", look.sharedMaterial.name);
        // A scroll of 9 gives 90 degrees about y, i.e. 10 degrees per step.
        h.Run("scroll 9");
        Assert.Equal(90f, preview.transform.eulerAngles.y, 1);
        h.Run("press Escape");
        // Escape hides the preview rather than destroying it, which is why one clone survives each
        // deletion below.
        Assert.False(preview.activeSelf);

        Press(h, "BuildFarmButton");
        Aim(h, 12, 11);
        // Clicking a valid spot starts construction, which completes within 3.1 s.
        h.Expect("click", "İnşaat başladı: FarmBuilding");
        Assert.True(GoatScene.WorkerBuilder.IsBuilding);
        h.Expect("wait 3.1", "İnşaat tamamlandı: FarmBuilding(Clone)");
        Near(new Vector3(12, 0, 11), Engine.LiveObjects().Last(g => g.name == "FarmBuilding(Clone)").transform.position);
        h.Run("point Farm");
        h.Run("click");
        h.Expect("ui FarmDeleteButton", "İnşa edilen obje yok edildi: FarmBuilding(Clone)");
        Assert.Single(Engine.LiveObjects(), g => g.name == "FarmBuilding(Clone)"); // the preview

        Press(h, "BuildMiningButton");
        Aim(h, 20, 12);
        h.Run("click");
        h.Run("wait 3.1");
        // This building is removed through its own remove button, clicked in the world rather than
        // through the UI.
        h.Run("point MiningRemoveButton");
        h.Expect("click", "Silme butonuna tıklandı", "yok edildi: MiningBuilding(Clone)");
        Assert.Single(Engine.LiveObjects(), g => g.name == "MiningBuilding(Clone)");

        // The wall is already in the scene. Clicking it enables its canvas, and deleting it
        // destroys it outright, so Find returns null.
        h.Run("point Wall");
        h.Run("click");
        Assert.True(Engine.Find("WallCanvas").GetComponent<Canvas>().enabled);
        h.Expect("ui WallDeleteButton", "[Sound] WallDelete");
        Assert.Null(Engine.Find("Wall"));
    }

    [Fact]
    public void Job20_TheBlacksmithWorksShowsItsMenuAndTakeSpendsResources()
    {
        var h = TestHost.Start("GoatScene");
        // Index 3 is the katana building, which starts a run as soon as it is built, with its
        // villager hammering.
        var katana = Built(h, 3, 14, 4).GetComponent<KatanaScript>();
        var villager = katana.transform.Find("KatanaVillager").GetComponent<Animator>();
        Assert.True(villager.GetBool("isBlackSmithHammer"));
        h.Run("point KatanaBuilding(Clone)#2");
        h.Run("click");
        Assert.True(katana.canvasObject.GetComponent<Canvas>().enabled);
        // Take is refused while that first run is still working.
        h.Expect("ui KatanaTakeButton", "Worker is currently working on Kata");
        // Within 12 s the run ends, the hammering stops, and five swords lie on the ground.
        h.Expect("wait 12", "[Sound] KatanaStop");
        Assert.False(villager.GetBool("isBlackSmithHammer"));
        Assert.Equal(5, Object.FindObjectsOfType<ItemPickup>().Count(p => p.name == "SwordItem(Clone)"));
        // With no gold, farm or sack the take is refused. One of each starts a new run, and all
        // three are spent.
        h.Expect("ui KatanaTakeButton", "Yeterli miktarda Altın, Çuval veya Tarım ürünü bulunmuyor!");
        foreach (var item in new[] { "Gold", "Farm", "Sack" }) h.Run("send InventoryManager AddItemToInventory " + item);
        h.Expect("ui KatanaTakeButton", "Katana üretimi başladı!");
        Assert.True(katana.KatanaWorking && villager.GetBool("isBlackSmithHammer"));
        Assert.Equal(0, Count("Gold") + Count("Farm") + Count("Sack"));
        h.Run("mouse 960 100");
        h.Run("click");
        Assert.False(katana.canvasObject.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void ProductionBuildingsLayTheirItemsOnTheirGrids()
    {
        var h = TestHost.Start("GoatScene");
        var farm = Built(h, 0, 12, 11).GetComponentInChildren<FarmScript>();
        var gather = Built(h, 1, 8, 20).GetComponent<GatheringScript>();
        var mine = Built(h, 2, 20, 12).GetComponent<MiningScript>();
        var katana = Built(h, 3, 14, 4).GetComponent<KatanaScript>();
        // Six spawn calls per building, yet seven plots, swords and gold are checked, so each of
        // those already had one from its own run after being built.
        for (int i = 0; i < 6; i++)
        {
            farm.SendMessage("SpawnFarmItem");
            gather.SendMessage("SpawnGatherItem");
            mine.SendMessage("SpawnGoldItem");
            katana.SendMessage("SpawnSwordItem");
        }
        // Offsets are each clone's position minus its spawn point, in live-object order, which the
        // checks take as spawn order.
        Vector3[] Offsets(string item, Transform spawn) => Engine.LiveObjects().Where(g => g.name == item + "(Clone)")
            .Select(g => g.transform.position - spawn.position).ToArray();
        // Farm and swords: rows of 5 along +x, the next row 1 further along +z (swords 0.5 above the ground).
        var plots = Offsets("FarmPlot", farm.spawnPointFarm);
        var swords = Offsets("SwordItem", katana.SpawnPointSword);
        Assert.Equal(7, plots.Length);
        Assert.Equal(7, swords.Length);
        for (int i = 0; i < 7; i++)
        {
            // Item i sits at column i % 5 and row i / 5; for example i = 5 starts the second row
            // at (0, 0.2, 1).
            Near(new Vector3(i % 5, 0.2f, i / 5), plots[i]);
            Near(new Vector3(i % 5, 0.5f, i / 5), swords[i]);
        }
        // Sacks: one row of 15 along +x.
        var sacks = Offsets("SackItem", gather.spawnPointSack);
        // Only x and z are compared for sacks, so their height is left unchecked.
        for (int i = 0; i < 6; i++) Near(new Vector3(i, 0, 0), new Vector3(sacks[i].x, 0, sacks[i].z));
        // Gold: even counts step +x, odd counts -z, 3 apart.
        var gold = Offsets("GoldItem", mine.spawnPointGold).Select(v => new Vector3(v.x, 0, v.z)).ToArray();
        // Count 0 sits at the spawn point, 1 at z = -3, 2 at x = 3, 3 at z = -6, and so on,
        // alternating axes as the distance grows by 3 every two items.
        var expected = new[] { 0, -3, 3, -6, 6, -9, 9 };
        for (int i = 0; i < 7; i++) Near(i % 2 == 0 ? new Vector3(expected[i], 0, 0) : new Vector3(0, 0, expected[i]), gold[i]);
    }

    [Fact]
    public void TakeCostsFiveSackOneGoldThreeSackAndIsRefusedWhenShort()
    {
        var h = TestHost.Start("GoatScene");
        var farm = Built(h, 0, 12, 11).GetComponentInChildren<FarmScript>();
        var gather = Built(h, 1, 8, 20).GetComponent<GatheringScript>();
        var mine = Built(h, 2, 20, 12).GetComponent<MiningScript>();
        h.Run("wait 170"); // the first runs end
        // Each case gives the building to point at, its take button, the resource it costs, the
        // cost, and how to read its working flag.
        var cases = new (string building, string take, string item, int each, System.Func<bool> working)[]
        {
            ("Farm", "FarmTakeButton", "Sack", 5, () => farm.FarmWorking),
            ("GatheringBuilding(Clone)#2", "GatheringTakeButton", "Gold", 1, () => gather.GatheringWorking),
            ("MiningBuilding(Clone)#2", "MiningTakeButton", "Sack", 3, () => mine.MiningWorking),
        };
        foreach (var c in cases)
        {
            // Adds one fewer than the cost, e.g. 4 sacks against the farm's 5. The first take must
            // then fail and leave the count untouched, while the one added next makes it exact and
            // a successful take spends all of it.
            for (int i = 1; i < c.each; i++) h.Run("send InventoryManager AddItemToInventory " + c.item);
            h.Run("point " + c.building);
            h.Run("click"); // its menu shows
            Assert.DoesNotContain(h.Do("ui " + c.take), l => l.Contains("ignored"));
            Assert.False(c.working());
            Assert.Equal(c.each - 1, Count(c.item));
            h.Run("send InventoryManager AddItemToInventory " + c.item);
            h.Run("ui " + c.take);
            Assert.True(c.working());
            Assert.Equal(0, Count(c.item));
        }
    }

    [Fact]
    public void CanBuildHereOnlyWhereNoOtherSolidColliderStands()
    {
        var h = TestHost.Start("GoatScene");
        var hammer = GoatScene.WorkerBuilder;
        var mine = GoatScene.Buildings[2];
        // Index 2 is the mining building. An open spot passes, and a spot one unit from the worker
        // fails.
        Assert.True(hammer.CanBuildHere(mine, new Vector3(20, 0, 12), Quaternion.identity));
        Assert.False(hammer.CanBuildHere(mine, GoatScene.Worker.transform.position + new Vector3(1, 0, 0), Quaternion.identity));
        // Triggers (a pickup, the red gate) and the preview standing at that very pose (it has no collider) do not count.
        Assert.True(hammer.CanBuildHere(mine, new Vector3(5, 0, 0), Quaternion.identity));
        Press(h, "BuildMiningButton");
        Aim(h, 20, 12);
        var preview = Engine.Find("MiningBuilding(Clone)").transform;
        Assert.True(hammer.CanBuildHere(mine, preview.position, preview.rotation));
        h.Run("press Escape");
        // A building the worker built does, the 3x3 box reaching 1.5 each way.
        Built(h, 2, 20, 12);
        // The built one stands at x = 20, its box reaching 21.5. At 22.9 the new box starts at
        // 21.4 and overlaps; at 23.1 it starts at 21.6 and clears.
        Assert.False(hammer.CanBuildHere(mine, new Vector3(22.9f, 0, 12), Quaternion.identity));
        Assert.True(hammer.CanBuildHere(mine, new Vector3(23.1f, 0, 12), Quaternion.identity));
    }

    [Fact]
    public void TheWorkerTakesNoInputWhileItBuilds()
    {
        var h = TestHost.Start("GoatScene");
        var worker = GoatScene.WorkerControl;
        Press(h, "BuildGatheringButton");
        Aim(h, 8, 20);
        h.Run("click");
        // A valid click starts construction at once, seen through the worker's isBuilding animator
        // flag.
        Assert.True(Engine.Find("Worker").GetComponent<Animator>().GetBool("isBuilding"));
        h.Run("point Worker");
        h.Run("click");
        // Clicking the worker during construction does not select it.
        Assert.False(worker.IsSelected);
        h.Run("wait 3");
        Assert.False(GoatScene.WorkerBuilder.IsBuilding);
        // Once construction has ended, the same click selects it again.
        h.Expect("click", "[Sound] WorkerSelect");
    }
}
