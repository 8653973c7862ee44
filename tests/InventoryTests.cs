/*
 * Drives GoatScene through text commands on a host. It covers using items from the slot inventory,
 * pickups, the resource and second inventories, and saving, then checks the underlying rules by
 * calling components directly. Each test starts its own host on the scene and adds items by
 * sending AddItemToInventory to the InventoryManager. It reads state back through Slots. The save
 * tests go through the JSON file under the persistent data path, so a second host started in the
 * same test sees what the first one wrote when it quit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8-11 and 26 through the example's GoatScene, then the rules they rest on.</summary>
public class InventoryTests
{
    /// <summary>
    /// Every slot click in these tests goes through this one path. Each item is therefore added
    /// only after the previous one has been used up.
    /// </summary>
    const string Slot = "ItemSlots/ItemSlot(Clone)";

    /// <summary>
    /// Sends one AddItemToInventory command per repetition, so times = 3 adds three separate items.
    /// Zero or negative times adds nothing.
    /// </summary>
    static void Add(Host host, string item, int times = 1)
    {
        for (int i = 0; i < times; i++) host.Run("send InventoryManager AddItemToInventory " + item);
    }

    /// <summary>
    /// Passing true includes inactive slots, so the array's length and order do not depend on
    /// whether the inventory panel is open.
    /// </summary>
    static InventorySlot[] Slots() => Engine.Find("ItemSlots").GetComponentsInChildren<InventorySlot>(true);

    [Fact]
    public void Job8_UsingItems_EachItemActsAndTheSlotEmpties()
    {
        var host = TestHost.Start("GoatScene");
        var hero = GoatScene.HeroController;
        // The panel is opened before any slot click.
        host.Run("ui InventoryButton");
        Add(host, "Potion", 3);
        // Three potions stack in one slot. The first click uses one, so the count drops from 3 to
        // 2.
        host.Expect("ui " + Slot, "Yeni Sa", ": 1300", "[Sound] GreenPot");
        Assert.Equal(2, Slots()[0].itemCount);
        host.Run("ui " + Slot);
        host.Expect("ui " + Slot, "Can zaten maksimum");
        Assert.Equal(1500f, hero.currentHealth);
        Assert.Null(Slots()[0].currentItem);

        // The mushroom has to be used before the sword, because the damage checked after the sword
        // counts the level-up that the mushroom's experience causes.
        Add(host, "Mushroom");
        host.Expect("ui " + Slot, "Mushroom used.", "Karakter 100 deneyim");
        Add(host, "Sword");
        host.Expect("ui " + Slot, "New damage: 30"); // 20, +5 at the mushroom's level-up, +5 from the item
        Add(host, "Hat");
        host.Run("ui " + Slot);
        host.Expect("show HeroHat", "HeroHat active");
        Add(host, "Map");
        host.Expect("ui " + Slot, "Harita butonu açık");
        host.Run("ui MapButton");
        host.Expect("show MapPanel", "MapPanel active");
        host.Run("ui MapButton");
        host.Expect("show MapPanel", "MapPanel inactive");

        // The handler is kept in a variable so the very same delegate can be removed afterwards.
        // Otherwise it would stay attached to the static event beyond this test.
        Item stone = null;
        System.Action<Item> onStone = i => stone = i;
        Ch40Controller.OnStoneUsed += onStone;
        Add(host, "PowerStone");
        host.Run("ui " + Slot);
        Ch40Controller.OnStoneUsed -= onStone;
        // If the event never fires, stone stays null and this line fails with a null reference
        // instead of an assertion message.
        Assert.Equal("PowerStone", stone.itemName);

        host.Hold("W", 3); // toward the dark spider, which then comes close
        Add(host, "DavutRing");
        host.Run("ui " + Slot);
        host.Expect("wait 1.5", "spider pushed used.");
        Assert.True(GoatScene.DarkSpiderObject.GetComponent<Rigidbody>().velocity.z > 1f); // pushed away, north
        Assert.True(hero.usedDavutRing);
        // By the end every item added has been used, so no slot holds anything.
        Assert.All(Slots(), s => Assert.Null(s.currentItem));
    }

    [Fact]
    public void Job9_Inventory_PickupsPanelKeysAndSaveOnQuit()
    {
        var host = TestHost.Start("GoatScene");
        host.Hold("LeftShift A", 1.3f); // through both potions, the mushroom and the farm
        // The potions and mushroom fill slots 0 and 1, while the farm pickup goes to the resource
        // inventory, which is why it is counted through slotDataList.
        Assert.Contains(host.Lines, l => l.StartsWith("[Sound] Pickup"));
        Assert.False(Engine.Find("FarmPickup").activeSelf);
        Assert.Equal(2, Slots()[0].itemCount);
        Assert.Equal("Mushroom", Slots()[1].currentItem.itemName);
        Assert.Equal(1, GoatScene.ResourceInventory.slotDataList[0].itemCount);

        host.Run("ui InventoryButton");
        host.Expect("screen", "ItemIcon: sprite=PotionItemIcon", "ItemCount: text=\"2\"");
        host.Run("press I");
        host.Expect("show InventoryPanel", "InventoryPanel inactive");
        // Quitting writes the inventory, which the next host reads back when it loads the same
        // scene.
        host.Expect("quit", "Inventory saved to");

        var next = new Host();
        next.Run("scene GoatScene");
        // The short wait lets loading run before the restored slots are read.
        next.Run("wait 0.1");
        Assert.Equal(("Potion", 2), (Slots()[0].currentItem.itemName, Slots()[0].itemCount)); // the stack size too
        Assert.Equal("PotionItemIcon", Slots()[0].itemIcon.sprite.name);
        // U clears every slot, and the check covers all of them, not just the restored one.
        next.Expect("press U", "Tüm slotlar temizlendi!");
        Assert.All(Slots(), s => Assert.Null(s.currentItem));
    }

    [Fact]
    public void Job10_ResourceInventory_FarmClickNeedsTen()
    {
        var host = TestHost.Start("GoatScene");
        // Nine farm items are one short of the ten the conversion needs. The gold lands in a
        // separate resource slot, so the screen shows counts 9 and 1.
        Add(host, "Farm", 9);
        Add(host, "Gold");
        host.Expect("screen", "ResourceCount: text=\"9\"", "ResourceCount: text=\"1\"");
        // A click with only nine is refused and leaves the slot inventory empty.
        host.Expect("ui ResourceSlots/ResourceSlot(Clone)", "Not enough farm items");
        Assert.Null(Slots()[0].currentItem);
        // The tenth farm makes the click succeed. All ten are spent, leaving 0 in resource slot 0,
        // and one Potion-type item appears in slot 0 of the slot inventory.
        Add(host, "Farm");
        host.Expect("ui ResourceSlots/ResourceSlot(Clone)", "10 farm used to create 1 kendir pot.");
        Assert.Equal(0, GoatScene.ResourceInventory.slotDataList[0].itemCount);
        Assert.Equal(Item.ItemType.Potion, Slots()[0].currentItem.itemType);
        host.Run("ui ResourceInventoryButton"); // the flag starts closed while the panel shows
        // The first press only brings the flag in line with the panel already shown; this second
        // press hides it.
        host.Run("ui ResourceInventoryButton");
        host.Expect("show ResourceInventoryPanel", "ResourceInventoryPanel inactive");
    }

    [Fact]
    public void Job11_SecondInventory_StacksDrainsTotalsAndRefreshes()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("ui SecondInventoryButton");
        host.Expect("show SecondInventoryPanel", "SecondInventoryPanel active");
        var bag = GoatScene.SecondInventory;
        var rose = GoatScene.Items["Rose"];
        // Thirteen roses: the first ten fill slot 0 to the stack limit of ten, and the other three
        // land in slot 2 with slot 1 left at zero, giving 10, 0, 3.
        for (int i = 0; i < 13; i++) bag.ShouldAddToUseableSCInventory2(rose);
        Assert.Equal(new[] { 10, 0, 3 }, bag.slotDataList2.Take(3).Select(s => s.itemCount));
        Assert.Same(rose, bag.slotDataList2[2].item);
        host.Expect("screen", "SecondCount: text=\"10\"");
        // Enough is judged on the total across slots: 10 + 3 = 13 passes, 14 does not.
        Assert.True(bag.HasEnoughItems(rose, 13));
        Assert.False(bag.HasEnoughItems(rose, 14));
        // Using twelve drains all ten from slot 0 first, then two of slot 2's three, leaving 0, 0,
        // 1.
        Assert.True(bag.UseItemSC(rose, 12));
        Assert.Equal(new[] { 0, 0, 1 }, bag.slotDataList2.Take(3).Select(s => s.itemCount));
        // A drained slot does not keep its old item. The potion takes slot 0, and that slot's
        // count text is shown empty.
        host.Run("send SCInventory2 ShouldAddToUseableSCInventory2 Potion");
        Assert.Same(GoatScene.Items["Potion"], bag.slotDataList2[0].item); // the drained slot takes another item
        host.Expect("screen", "SecondCount: text=\"\"");
        host.Run("ui SecondInventoryButton");
        host.Expect("show SecondInventoryPanel", "SecondInventoryPanel inactive");
    }

    [Fact]
    public void Job26_Save_QuitWritesResetDeletes()
    {
        var host = TestHost.Start("GoatScene");
        host.Hold("D", 1);
        host.Run("send Hero GainExperience 30");
        // The test reads the save file directly from the persistent data path.
        var file = Path.Combine(Application.persistentDataPath, "savefile.json");
        host.Run("quit");
        // JsonUtility parses the file into SaveSystem.SaveData. Experience 30, max health 1500 and
        // a position right of x = 1 show that both the walk and the experience gain were written.
        var saved = JsonUtility.FromJson<SaveSystem.SaveData>(File.ReadAllText(file));
        Assert.Equal((30, 1500f, true), (saved.currentExp, saved.maxHealth, saved.posX > 1f)); // walked right

        host = new Host();
        host.Run("scene GoatScene"); // Awake loads the save and keeps the file
        Assert.Equal((30, true), (GoatScene.HeroController.currentExp, TestHost.Pos("Hero").x > 1f));
        Assert.True(File.Exists(file));
        // ResetGame both deletes the file and resets the hero, so experience returns to 0.
        host.Expect("send SaveSystem ResetGame", "Kaydedilen dosya silindi!", "Oyun sıfırlandı!");
        Assert.False(File.Exists(file));
        Assert.Equal(0, GoatScene.HeroController.currentExp);
    }

    // ---- rules ----

    [Fact]
    public void SlotInventory_StacksToTenThenRefusesWhenFull()
    {
        var host = TestHost.Start("GoatScene");
        // Eleven potions: ten fill slot 0 to the stack limit, and the eleventh opens slot 1.
        Add(host, "Potion", 11);
        Assert.Equal(new[] { 10, 1 }, Slots().Take(2).Select(s => s.itemCount));
        // U empties the slots before the full-inventory case is set up.
        host.Run("press U");
        // Twenty hats occupy every slot. After that, walking into a potion pickup plays
        // InventoryFull and leaves the pickup in the scene.
        Add(host, "Hat", 20);
        Assert.All(Slots(), s => Assert.NotNull(s.currentItem));
        host.Run("hold A");
        host.Expect("wait 1", "[Sound] InventoryFull");
        host.Run("release A");
        Assert.True(Engine.Find("PotionPickup1").activeSelf);
    }

    [Fact]
    public void ResourceTypes_GoToTheResourceInventoryAndAreNotUsedFromSlots()
    {
        var host = TestHost.Start("GoatScene");
        // Gold and sack are resource types. They land in resource slots 1 and 2, leaving slot 0 at
        // zero, and none of them reaches the slot inventory.
        Add(host, "Gold", 2);
        Add(host, "Sack");
        Assert.Equal(new[] { 0, 2, 1 }, GoatScene.ResourceInventory.slotDataList.Select(s => s.itemCount));
        Assert.All(Slots(), s => Assert.Null(s.currentItem));
        // Using a resource item through the slot inventory returns false and logs a message naming
        // SCInventory.
        Assert.False(GoatScene.Inventory.UseItem(GoatScene.Items["Gold"]));
        Assert.Contains(host.Lines, l => l.Contains("SCInventory üzerinden kullanılır"));
    }

    [Fact]
    public void EmptySlotClicks_DoNothing()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("ui InventoryButton");
        // Do returns the lines produced by one command. Clicking the empty slot must produce no
        // line about using anything, and the count stays 0.
        Assert.DoesNotContain(host.Do("ui " + Slot), l => l.Contains("kullan") || l.Contains("used"));
        Assert.Equal(0, Slots()[0].itemCount);
        host.Run("ui SecondInventoryButton");
        // The third second-inventory slot starts without data, and clicking it logs only the click
        // line.
        var empty = Engine.Find("SecondSlots").GetComponentsInChildren<SC2InventorySlot>()[2];
        Assert.Null(empty.GetSlotData());
        Assert.Equal(new[] { "[Log] Slot clicked!" }, host.Do("ui SecondSlot(Clone)#3"));
    }

    [Fact]
    public void InventoryJson_RoundTripsItemsAndEmptySlots()
    {
        TestHost.Start("GoatScene");
        var db = Engine.Find("InventoryManager").GetComponent<ItemDataBase>();
        var items = GoatScene.Items;
        // A null entry stands for an empty slot. The round trip keeps the length of three and the
        // null in the middle.
        db.SaveInventory(new[] { items["Sword"], null, items["Key"] });
        var loaded = db.LoadInventory();
        Assert.Equal(3, loaded.Length);
        Assert.Null(loaded[1]);
        var sword = loaded[0];
        Assert.Equal((2, "Sword", Item.ItemType.Sword, 5, false, true), (sword.id, sword.itemName, sword.itemType, sword.value, sword.canStackable, sword.isUsable));
        Assert.Equal("Adds 5 to the sword's damage.", sword.additionalInfo);
        // Icons are compared by identity: the loaded key must point to the very same sprite object
        // as the scene's key item.
        Assert.Same(items["Key"].itemIcon, loaded[2].itemIcon);
    }

    [Fact]
    public void SaveFile_LoadGameRestoresWhatSaveGameWrote()
    {
        var host = TestHost.Start("GoatScene");
        var hero = GoatScene.HeroController;
        // Every saved field gets a distinct value, and all of them are overwritten before loading.
        // Each assert can therefore pass only if LoadGame restored that field.
        hero.transform.position = new Vector3(3, 0, 4);
        hero.currentHealth = 700; hero.currentExp = 40; hero.currentLevel = 2; hero.hasUsedHat = true;
        GoatScene.HeroLevelUp.chosenKick = true;
        host.Run("send SaveSystem SaveGame");
        hero.transform.position = Vector3.zero;
        hero.currentHealth = 100; hero.currentExp = 0; hero.currentLevel = 0; hero.hasUsedHat = false;
        GoatScene.HeroLevelUp.chosenKick = false;
        host.Run("send SaveSystem LoadGame");
        Assert.Equal(new Vector3(3, 0, 4), hero.transform.position);
        Assert.Equal((700f, 40, 2, true, true), (hero.currentHealth, hero.currentExp, hero.currentLevel, hero.hasUsedHat, GoatScene.HeroLevelUp.chosenKick));
        // Loading hasUsedHat shows the hat object again, not just the flag.
        host.Expect("show HeroHat", "HeroHat active");
    }
}
