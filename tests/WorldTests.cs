/*
 * Covers the world around the hero in GoatScene: missions, the red gate, the paradox field and
 * pushing, the door, the goat's panel, readable signs and tooltips, and the spiral stairs. Tests
 * move the hero either by holding movement keys for a set time or by Place. Mission and gate rules
 * are also checked by calling components directly, with log lines confirming how the scene
 * reacted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 17, 22-25 and 27 through the example's GoatScene, then the rules they rest on.</summary>
public class WorldTests
{
    static void Place(Host host, float x, float z)
    {
        GoatScene.Hero.transform.position = new Vector3(x, 0, z);
        // The wait lets triggers and distance checks see the new position before the caller
        // asserts.
        host.Run("wait 0.1");
    }

    [Fact]
    public void Job17_Missions_LockedRowIgnored_AcceptedFindCompletesAndUnlocks()
    {
        var host = TestHost.Start("GoatScene");
        // The third mission row is locked. Its button ignores clicks, and calling its handler
        // directly opens no details panel.
        host.Expect("ui DetailButton#3", "ignored (not interactable)");
        host.Expect("send DetailButton#3 OnDetailButtonClick", "Görev kilitli, detaylara erişilemiyor.");
        Assert.Null(Engine.Find("MissionDetailsPanel(Clone)"));

        host.Expect("ui DetailButton#1", "Content Size Updated"); // the description scrolls in a content sized to it
        host.Expect("show MissionStatusText", "Mission Available");
        host.Expect("show MissionTitleText", "Find the Rose");
        // Accepting closes the details panel and makes the rose mission current.
        host.Expect("ui MissionAcceptButton", "[Sound] MissionAccept", "Görev başladı");
        Assert.Null(Engine.Find("MissionDetailsPanel(Clone)"));
        Assert.Same(GoatScene.RoseMission, GoatScene.Missions.currentMission);

        // Walking north reaches the rose. Completing the mission raises the hero to level 1 and
        // removes LostRose from the scene.
        host.Run("hold W");
        host.Expect("wait 1.2", "Görev hedef objesi ile temas edildi.", "[Sound] MissionComplete", "Seviye 1 oldu!",
            "Potion envantere eklendi.", "kaldırıldı: Rose");
        host.Run("release W");
        Assert.Null(Engine.Find("LostRose"));
        Assert.Equal(1, GoatScene.HeroController.currentLevel);
        // Completion makes the third row interactable.
        host.Expect("show DetailButton#3", "interactable=True");
        host.Run("wait 0.1");
        // currentMission is found cleared after one more short wait.
        Assert.Null(GoatScene.Missions.currentMission);
    }

    [Fact]
    public void MissionRules_FailReaccept_PersistentTarget_RewardOnlyForCurrent()
    {
        var host = TestHost.Start("GoatScene");
        var bell = GoatScene.BellMission;
        var rose = GoatScene.RoseMission;
        var hero = GoatScene.HeroController;
        // Completing a mission that was never accepted does nothing.
        bell.CompleteMission();
        Assert.False(bell.isCompleted); // not accepted yet

        host.Run("ui DetailButton#2");
        host.Run("ui MissionAcceptButton");
        Assert.True(bell.isAccepted);
        host.Run("ui DetailButton#2"); // its details open while it runs: the timer still runs once a frame
        host.Run("wait 3");
        Assert.True(bell.isAccepted);
        host.Run("ui MissionCloseButton");
        // Within the 3 + 5.2 s waited since acceptance, the mission fails and both flags return to
        // false, so it can be accepted again.
        host.Expect("wait 5.2", "[Sound] MissionDefeated", "Görev başarısız oldu ve tekrar kabul edilebilir.");
        Assert.False(bell.isAccepted || bell.isCompleted);

        host.Run("ui DetailButton#2");
        host.Expect("show MissionStatusText", "Mission Available");
        host.Expect("ui MissionAcceptButton", "Görev başladı");
        int exp = hero.currentExp;
        GoatScene.Missions.CompleteMissionManager(rose); // not the current one: nothing
        Assert.False(rose.isCompleted);
        Assert.Equal(exp, hero.currentExp);

        Place(host, -2, 2.4f); // onto the bell, a persistent target
        Assert.True(bell.isCompleted);
        // Completion pays 50 experience, and the persistent target stays active.
        Assert.Equal(exp + 50, hero.currentExp);
        Assert.True(Engine.Find("GoatBell").activeSelf);
        host.Run("ui DetailButton#2");
        host.Expect("show MissionStatusText", "Mission Completed");
        Assert.False(TestHost.Get<Button>("MissionAcceptButton").interactable);
        host.Run("send MissionManager CompleteMissionManager BellMission"); // released: no second reward
        Assert.Equal(exp + 50, hero.currentExp);
    }

    [Fact]
    public void Job22_Gates_RedGateKeyTeleport_Interact_ParadoxAndPushing()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("hold D");
        // Walking east first reaches the gate without a key and is refused, then picks up the key
        // further on.
        host.Expect("wait 2.5", "Key yok, kapı açılamaz.");
        host.Expect("wait 1.5", "[Sound] Pickup");
        host.Run("release D");
        Assert.Null(PlayerInteractionHandler.Instance.GetCurrentInteractable()); // walked out of the gate
        host.Run("hold A");
        // Walking back west with the key, the hero is teleported to (8, 0, -6).
        host.Expect("wait 1.6", "Key kullanıldı", "[Sound] Teleport at (8.00, 0.00, -6.00)", "kapı açıldı ve teleport yapıldı!");
        host.Run("release A");

        Place(host, 5, 0); // no key left: stays, the gate is the hero's current interactable
        Assert.Equal(5f, TestHost.Pos("Hero").x);
        host.Run("send InventoryManager AddItemToInventory Key");
        // Calling Interact directly with a key on the current interactable teleports to the same
        // point.
        PlayerInteractionHandler.Instance.GetCurrentInteractable().Interact(GoatScene.Items["Key"]);
        Assert.Equal(new Vector3(8, 0, -6), TestHost.Pos("Hero"));

        var push = GoatScene.Hero.GetComponent<BasicRigidBodyPush>();
        // Pushing is off until the paradox field turns it on. Entering at (-8, -8) moves the hero
        // to (-16, -8).
        Assert.False(push.canPush);
        Place(host, -8, -8); // into the paradox field
        Assert.Contains(host.Lines, l => l.Contains("Player teleported to: (-16.00, 0.00, -8.00)"));
        Assert.True(push.canPush);
        host.Hold("A", 1.2f);
        Assert.Equal(-18f, TestHost.Pos("HeavyCrate").x); // not on the push layer
        Place(host, -16, -8);
        host.Hold("W", 1.2f);
        // PushCrate, unlike HeavyCrate, moves north past z = -5.9.
        Assert.True(TestHost.Pos("PushCrate").z > -5.9f, "crate at " + TestHost.Pos("PushCrate"));
    }

    [Fact]
    public void GateRule_OnlyTheRequiredItemTypeOpens()
    {
        var host = TestHost.Start("GoatScene");
        var gate = GoatScene.RedGate;
        var items = GoatScene.Items;
        Assert.True(gate.CanInteract(items["Key"]));
        Assert.False(gate.CanInteract(items["Potion"]));
        Assert.False(gate.CanInteract(null));
        // With Rose required, the key fails both through CanInteract and when the hero walks into
        // the gate, which leaves the hero at x = 5.
        gate.requiredItem = Item.ItemType.Rose;
        Assert.False(gate.CanInteract(items["Key"]));
        host.Run("send InventoryManager AddItemToInventory Key");
        Place(host, 5, 0);
        Assert.Contains(host.Lines, l => l.Contains("Rose yok, kapı açılamaz."));
        Assert.Equal(5f, TestHost.Pos("Hero").x);
    }

    [Fact]
    public void Job23_Door_OpensWithin2InsideTrigger_ClosesFartherOrGone()
    {
        var host = TestHost.Start("GoatScene");
        var door = TestHost.Get<DoorControl>("Door");
        // Walking south opens the door on approach and closes it once past. The 1 s wait lets it
        // swing beyond 60 degrees.
        host.Run("hold S");
        host.Expect("wait 1.2", "Door opened.");
        host.Run("wait 1");
        Assert.True(door.transform.eulerAngles.y > 60f);
        host.Expect("wait 1.2", "Door closed.");
        host.Run("release S");
        // Coming back north it opens and closes again, ending shut.
        host.Run("hold W");
        host.Expect("wait 1.5", "Door opened.");
        host.Expect("wait 2.5", "Door closed.");
        host.Run("release W");
        Assert.False(door.isOpen);
    }

    [Fact]
    public void Job24_Goat_CNearOpensWithSoundAndEffect_EscOrWalkingAwayCloses()
    {
        var host = TestHost.Start("GoatScene");
        var panel = Engine.Find("StPatrickPanel");
        // Away from the goat, C plays nothing.
        Assert.DoesNotContain(host.Do("press C"), l => l.Contains("[Sound] Goat"));
        host.Hold("S D", 6f);
        host.Expect("press C", "[Sound] GoatInteraction");
        Assert.True(panel.activeSelf);
        // Exactly one effect instance is active at first, and none is active 3.1 s later.
        var effects = Engine.LiveObjects().Where(g => g.name == "GoatInteractionEffect(Clone)").ToList();
        Assert.Single(effects, e => e.activeSelf);
        host.Run("wait 3.1");
        Assert.DoesNotContain(effects, e => e.activeSelf);
        host.Expect("press Escape", "[Sound] GoatPanelCancel");
        Assert.False(panel.activeSelf);
        // Reopened, the panel survives moving more than 5 away but closes with the cancel sound
        // further on.
        host.Run("press C");
        Assert.True(panel.activeSelf);
        host.Run("hold W");
        host.Run("hold A");
        host.Run("wait 1");
        Assert.True(panel.activeSelf); // over 5 away, still within 10
        host.Expect("wait 2.5", "[Sound] GoatPanelCancel");
        host.Run("release W");
        host.Run("release A");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void GoatRule_OpensWithin10_StaysWithin10()
    {
        var host = TestHost.Start("GoatScene");
        var goat = GoatScene.Goat;
        var panel = Engine.Find("StPatrickPanel");
        // Presses C at fixed distances: at 10.5 it stays closed and silent, and at 7 and 4 it
        // opens with the sound.
        foreach (var (distance, sound, open) in new[] { (10.5f, false, false), (7f, true, true), (10.5f, false, false), (4f, true, true) })
        {
            // Puts the hero distance units west of x = 11, at z = -11.
            Place(host, 11 - distance, -11);
            var lines = host.Do("press C");
            Assert.Equal(sound, lines.Any(l => l.Contains("[Sound] GoatInteraction")));
            Assert.Equal(open, panel.activeSelf);
            Assert.Equal(open, goat.isInteractingSt);
        }
    }

    [Fact]
    public void Job25_Readables_HoldCShowsText_TooltipOnHover()
    {
        var host = TestHost.Start("GoatScene");
        var canvas = Engine.Find("ReadInfoCanvas");
        // Holding C with no readable near leaves the canvas hidden.
        host.Run("hold C");
        Assert.False(canvas.activeSelf); // no readable near
        host.Run("release C");
        host.Hold("W A", 2.6f);
        host.Run("hold C");
        Assert.True(canvas.activeSelf);
        host.Expect("show ReadInfoTitle", "Old Sign");
        host.Run("release C");
        Assert.False(canvas.activeSelf);
        host.Hold("A", 2.5f);
        host.Run("hold C");
        host.Expect("show ReadInfoTitle", "Stone Tablet");
        host.Expect("show ReadInfoDescription", "paradox");
        host.Run("release C");
        host.Run("send Hero OnOptionSelected \"Sword\"");
        host.Run("press 3"); // the drawn sword's trigger, which has no readable, touches the hero
        host.Run("hold C");
        // The canvas still shows, so the extra trigger does not stop reading.
        Assert.True(canvas.activeSelf);
        host.Run("release C");

        var tooltip = Engine.Find("TooltipPanel");
        // Hovering RoseBush shows its tooltip, and moving the mouse to a corner hides it.
        host.Run("point RoseBush");
        Assert.True(tooltip.activeSelf);
        host.Expect("show TooltipTitle", "\"Rose\"");
        host.Expect("show TooltipMessage", "A rose.");
        host.Run("mouse 10 10");
        Assert.False(tooltip.activeSelf);
    }

    [Fact]
    public void Job27_Stairs_CBuildsSpiral_SpinFallReturnReady()
    {
        var host = TestHost.Start("GoatScene");
        // Inactive children are included, so all 30 steps are found before any is built.
        var steps = Engine.Find("StairBuilder").GetComponentsInChildren<Transform>(true).Where(t => t.name == "StairStep(Clone)").ToList();
        Assert.Equal(30, steps.Count);
        host.Hold("W D LeftShift", 4f);
        while (Time.frameCount % 6 != 0) host.Run("wait 0.0167"); // the press lands on a frame without a physics step (one in six)
        host.Run("press C");
        host.Run("wait 0.9");
        int built = steps.Count(s => s.gameObject.activeSelf);
        // After 0.9 s only part of the stair is active.
        Assert.InRange(built, 5, 15); // one by one
        host.Run("wait 3.6");
        Assert.All(steps, s => Assert.True(s.gameObject.activeSelf));
        // The top step, index 29, stands at height 58.
        Assert.Equal(58f, steps[29].position.y, 1);
        float yaw = steps[0].eulerAngles.y;
        host.Run("wait 1");
        Assert.NotEqual(yaw, steps[0].eulerAngles.y, 1); // spinning
        host.Run("wait 8.6");
        // Later every step has a Rigidbody and the top one has fallen below 50.
        Assert.All(steps, s => Assert.NotNull(s.GetComponent<Rigidbody>()));
        Assert.True(steps[29].position.y < 50f);
        host.Run("wait 4.5");
        Assert.All(steps, s => Assert.False(s.gameObject.activeSelf));
        // Finally the steps are hidden again and the top step is back within 0.01 of (15, 0, 15).
        Assert.True(Vector3.Distance(new Vector3(15, 0, 15), steps[29].position) < 0.01f);
        host.Run("press C");
        host.Run("wait 0.3");
        Assert.True(steps[0].gameObject.activeSelf); // ready again
    }
}
