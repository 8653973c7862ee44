using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// GoatScene, issue 5 (jobs 8-11, 26): items and their pickups, the slot inventory with its panel, the
/// resource inventory (SCInventory1) and the second inventory (SCInventory2) with their slot UIs, the map,
/// the hero's hat and the save system. Item icons are also kept under Resources "Icons/&lt;sprite name&gt;".
/// </summary>
public static partial class GoatScene
{
    public static InventoryManager Inventory;
    public static SCInventory1 ResourceInventory;
    public static SCInventory2 SecondInventory;
    public static SaveSystem Saves;
    /// <summary>The item assets by name (also in Build.Assets for `send`).</summary>
    public static readonly Dictionary<string, Item> Items = new Dictionary<string, Item>();

    static partial void BuildInventory()
    {
        Items.Clear();
        InvItem(1, "Potion", Item.ItemType.Potion, 300, true, "A green pot: heals 300.");
        InvItem(2, "Sword", Item.ItemType.Sword, 5, false, "Adds 5 to the sword's damage.");
        InvItem(3, "Mushroom", Item.ItemType.Mushroom, 100, true, "Gives 100 XP.");
        InvItem(4, "Hat", Item.ItemType.Hat, 0, false, "A hat to wear.");
        InvItem(5, "Map", Item.ItemType.Map, 0, false, "Shows the map button.");
        InvItem(6, "DavutRing", Item.ItemType.DavutRing, 0, false, "Pushes spiders away for 30 s.");
        InvItem(7, "PowerStone", Item.ItemType.PowerStone, 0, true, "A stone of power.");
        InvItem(8, "Key", Item.ItemType.Key, 0, true, "Opens the red gate.");
        InvItem(9, "Rose", Item.ItemType.Rose, 0, true, "A rose.");
        InvItem(10, "Farm", Item.ItemType.Farm, 1, true, "Harvest from the farm.");
        InvItem(11, "Gold", Item.ItemType.Gold, 1, true, "Gold from the mine.");
        InvItem(12, "Sack", Item.ItemType.Sack, 1, true, "A sack of goods.");

        // Resource inventory asset: one slot each for Farm, Gold and Sack (the editor's fixed three).
        ResourceInventory = So<SCInventory1>("SCInventory1");
        foreach (var n in new[] { "Farm", "Gold", "Sack" })
            ResourceInventory.slotDataList.Add(new SCInventory1.SlotData { item = Items[n] });
        // Second inventory asset: eight slots, the first two set up for roses and keys.
        SecondInventory = So<SCInventory2>("SCInventory2");
        for (int i = 0; i < 8; i++)
            SecondInventory.slotDataList2.Add(new SCInventory2.SlotData2 { item = i == 0 ? Items["Rose"] : i == 1 ? Items["Key"] : null });

        // Slot inventory: manager, database, panel (closed) with its slots' parent, toggle button.
        var manager = Obj("InventoryManager");
        Inventory = manager.AddComponent<InventoryManager>();
        var database = manager.AddComponent<ItemDataBase>();
        database.allItemsDatabase = new List<Item>(Items.Values);
        Inventory.itemDataBase = database;
        Inventory.inventory = ResourceInventory;
        Inventory.item = Items["Potion"]; // what 10 Farm make (UseFarmItem: a green pot)
        Inventory.inventoryPanel = Panel("InventoryPanel", Canvas, false);
        Inventory.slotsParent = Obj("ItemSlots", Inventory.inventoryPanel).transform;
        UiButton("InventoryButton", Canvas, "Inventory", Inventory, "ToggleInventory");
        var slot = Prefab("ItemSlot");
        slot.AddComponent<Image>();
        var itemSlot = slot.AddComponent<InventorySlot>();
        itemSlot.itemIcon = UiImage("ItemIcon", slot);
        itemSlot.itemIcon.gameObject.SetActive(false);
        itemSlot.itemCountText = UiTmp("ItemCount", slot);
        slot.AddComponent<UIButtonData>();
        slot.AddComponent<Button>().onClick.AddPersistentListener(itemSlot, "OnSlotButtonClick");
        Inventory.slotPrefab = slot;

        // Resource inventory UI: shown from the start so its slots follow every change.
        var resources = Obj<SCInventoryUI>("ResourceInventoryUI");
        resources.inventory = ResourceInventory;
        resources.inventoryPanel = Panel("ResourceInventoryPanel", Canvas);
        resources.slotParent = Obj("ResourceSlots", resources.inventoryPanel).transform;
        UiButton("ResourceInventoryButton", Canvas, "Resources", resources, "ToggleInventory");
        var rslot = Prefab("ResourceSlot");
        rslot.AddComponent<Image>();
        var rs = rslot.AddComponent<SCInventorySlot>();
        rs.itemIcon = UiImage("ResourceIcon", rslot);
        rs.itemCountText = UiTmp("ResourceCount", rslot);
        rs.inventory = ResourceInventory;
        rslot.AddComponent<UIButtonData>();
        rslot.AddComponent<Button>().onClick.AddPersistentListener(rs, "OnSlotClicked");
        resources.slotPrefab = rslot;

        // Second inventory UI: closed at first.
        var second = Obj<SC2InventoryUI>("SecondInventoryUI");
        second.inventory2 = SecondInventory;
        second.inventoryPanel = Panel("SecondInventoryPanel", Canvas, false);
        second.slotParent = Obj("SecondSlots", second.inventoryPanel).transform;
        UiButton("SecondInventoryButton", Canvas, "Bag", second, "ToggleInventory2");
        var sslot = Prefab("SecondSlot");
        sslot.AddComponent<Image>();
        var ss = sslot.AddComponent<SC2InventorySlot>();
        ss.itemIcon = UiImage("SecondIcon", sslot);
        ss.itemCountText = UiTmp("SecondCount", sslot);
        ss.inventory2 = SecondInventory;
        sslot.AddComponent<Button>().onClick.AddPersistentListener(ss, "OnSlotClicked2");
        second.slotPrefab = sslot;

        // Pickups in a row to the hero's left (walk with A): a trigger box and the item each.
        var row = new[] { "Potion", "Potion", "Mushroom", "Farm", "Gold", "Sack", "Sword", "Hat", "Map", "DavutRing", "PowerStone", "Key", "Rose" };
        for (int i = 0; i < row.Length; i++)
        {
            string name = row[i] + "Pickup" + (row[i] == "Potion" ? (i + 1).ToString() : "");
            var pickup = Obj(name, null, new Vector3(-2f - 1.5f * i, 0, 0));
            Box(pickup, new Vector3(0.6f, 1f, 0.6f), new Vector3(0, 0.5f, 0), true);
            pickup.AddComponent<ItemPickup>().Item = Items[row[i]];
        }

        // Map: the hero shows the map button once a map is used; MapController toggles the panel.
        var map = Obj<MapController>("MapController");
        map.mapPanel = Panel("MapPanel", Canvas);
        map.mapButton = UiButton("MapButton", Canvas, "Map");
        HeroController.mapButton = map.mapButton;
        HeroController.hatObject = Obj("HeroHat", Hero, new Vector3(0, 1.9f, 0));
        HeroController.hatObject.SetActive(false);

        Saves = Obj<SaveSystem>("SaveSystem");
        Saves.player = Hero;
        Saves.characterController = HeroController;
        Saves.levelUpScript = HeroLevelUp;
        Saves.resetPoint = Obj("ResetPoint", null, Hero.transform.position).transform;
    }

    static void InvItem(int id, string name, Item.ItemType type, int value, bool stacks, string info)
    {
        var item = So<Item>(name);
        item.id = id;
        item.itemName = name;
        item.itemType = type;
        item.value = value;
        item.canStackable = stacks;
        item.isUsable = true;
        item.additionalInfo = info;
        item.itemIcon = Pic(name + "ItemIcon");
        Resources.Register("Icons/" + item.itemIcon.name, item.itemIcon);
        Items[name] = item;
    }
}
