/*
 * Drives the GoatScene through the host's text commands ("press", "hold", "wait", "send", "point",
 * "click") and then checks log lines, live objects and component fields after each step. Each test
 * starts a fresh host. WithStaff gives the hero the staff and equips it, because spells do nothing
 * without both. Spawn reuses an inactive pooled spider at a chosen spot, so positions are known
 * instead of random. The static GoatScene members are read directly, so every assertion depends on
 * the state left by the earlier commands in the same test. Counters hook SpiderScript's static
 * events and are unhooked right after, since a static handler outlives the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GoatScene;

/// <summary>Jobs 12-16 and 21 through the example's GoatScene, then the rules they rest on.</summary>
public class CombatTests
{
    /// <summary>
    /// Sending OnOptionSelected marks the staff as chosen without a level-up, and "press 2" then
    /// equips it; Job12 shows that G casts nothing before these two steps.
    /// </summary>
    static Host WithStaff()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("send Hero OnOptionSelected Staff");
        host.Run("press 2");
        return host;
    }

    /// <summary>
    /// A property, so it is re-read after every command and always gives the hero's current spot.
    /// </summary>
    static Vector3 HeroAt => Hero.transform.position;
    /// <summary>
    /// Holds every spider clone the engine still lists, pooled or live; filtering on activeSelf
    /// separates live spiders from idle ones.
    /// </summary>
    static GameObject[] Spiders => Engine.LiveObjects().Where(g => g.name == "Spider(Clone)").ToArray();

    /// <summary>A pooled spider put where the rule needs it (the nest spawns them at random spots).</summary>
    static SpiderScript Spawn(Vector3 at)
    {
        // First throws if every pooled spider is active, so a caller needs at least one idle
        // spider in the pool.
        var spider = Spiders.First(g => !g.activeSelf).GetComponent<SpiderScript>();
        spider.OnSpawn(at, Hero.transform, SpiderNest);
        return spider;
    }

    [Fact]
    public void Job12_Spells_NeedTheStaff_SpawnAtTheirPoints_GiveMovementBack()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("press G");
        // Before the staff is chosen and equipped, G leaves no rock clone.
        Assert.Null(Engine.Find("Rock(Clone)"));
        host.Run("point Worker");
        host.Run("click"); // the worker's panel shows
        host.Run("send Hero OnOptionSelected Staff");
        host.Run("press 2");
        // Equipping the staff replaces the worker's panel with the magic panel.
        Assert.True(MagicPanel.activeSelf && !WorkerPanel.activeSelf);

        host.Expect("press G", "[Sound] RockSpell");
        host.Run("wait 1.1");
        host.Run("hold W");
        var rock = Engine.Find("Rock(Clone)");
        // 1.1 s after the cast the rock is above 1 m and still rising, and right after W goes down
        // the hero has not moved.
        Assert.True(rock.transform.position.y > 1f && rock.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.Equal(0f, HeroAt.z);
        host.Run("wait 1");
        host.Run("release W");
        // After one more second of W the hero has moved past z 0.1, so movement came back once the
        // cast was over.
        Assert.True(HeroAt.z > 0.1f);

        host.Run("press E");
        host.Run("wait 1.1");
        // The fire effect is parented under FirePoint, so it follows the caster.
        Assert.Equal("FirePoint", Engine.Find("FireEffect(Clone)").transform.parent.name);
        host.Run("wait 5");
        Assert.Null(Engine.Find("FireEffect(Clone)"));
        host.Run("wait 19");
        // By now about 27.2 s have passed since the rock was cast (1.1 + 1 + 1.1 + 5 + 19), and
        // the rock is gone.
        Assert.Null(Engine.Find("Rock(Clone)"));
        host.Run("press Alpha1");
        // Alpha1 puts the staff away, which closes the magic panel.
        Assert.False(MagicPanel.activeSelf);
    }

    [Fact]
    public void Job13_SpellEffects_WakeGemsOnce_BurnBranches_HitSpiders()
    {
        var host = WithStaff();
        // Sprints backwards for 2 s to reach the gems.
        host.Hold("LeftShift S", 2);
        host.Run("press G");
        host.Expect("wait 2.5", "Dark Gem setaktif", "[Sound] DarkGemOn1", "Aktif edilen taş: DarkGem2");
        host.Run("press E");
        host.Expect("wait 2.5", "Aktif edilen taş: DataGem1", "Particle effect played locally.");
        Assert.True(Engine.Find("DryBranchsBurnEffect").activeSelf);
        host.Run("press R");
        host.Expect("wait 2.5", "[Sound] BranchesBurn", "Life Gem setaktif", "[Sound] LifeGemOn2");
        host.Run("press T");
        host.Expect("wait 2.5", "Power stone setaktif", "[Sound] PowerGemOn1");
        host.Run("wait 2");
        Assert.Null(Engine.Find("DryBranchsBlock"));
        Assert.True(Engine.Find("PowerGems/PowerGem2").activeSelf);
        // Exactly two LifeGem activation lines have appeared by this point, after further spells
        // were cast nearby.
        Assert.Equal(2, host.Lines.Count(l => l.Contains("Aktif edilen taş: LifeGem")));

        // A spider under the rock: hit and pushed; the firing shot finishes it.
        host.Run("wait 3");
        // 2.5 m behind the hero, where the rock lands; the 0.1 s wait lets the spawn settle before
        // z is read.
        var spider = Spawn(HeroAt + new Vector3(0, 0, -2.5f));
        host.Run("wait 0.1");
        float z = spider.transform.position.z;
        host.Run("press G");
        host.Expect("wait 1.2", "Rock hit a spider. Damage: 20");
        // The hit pushes the spider more than 0.1 m further along -z.
        Assert.True(spider.transform.position.z < z - 0.1f);
        host.Run("wait 2");
        int deaths = 0;
        System.Action<int> died = xp => deaths++;
        SpiderScript.OnSpiderDied += died;
        host.Run("press Q");
        host.Run("wait 1");
        SpiderScript.OnSpiderDied -= died;
        // The Q shot causes exactly one death, so the spider weakened by the rock dies once and is
        // not counted twice.
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void Job14_SpiderWaves_Bite_DieForXp_AreRecalled()
    {
        var host = WithStaff();
        // Ten seconds of sprinting backwards brings the hero into the nest's reach.
        host.Hold("LeftShift S", 10);
        host.Expect("wait 8", "[Sound] SpiderBite");
        // Between 3 and 8 spiders are active by the time the first bite is heard.
        Assert.InRange(Spiders.Count(g => g.activeSelf), 3, 8);
        // Crouching (the crouch clip's event): ignored for 4 s.
        host.Run("send Hero OnCrouchAnimationEvent");
        host.Run("wait 1");
        // From 1 s to 3.5 s after the crouch event, no bite is logged.
        Assert.DoesNotContain(host.Do("wait 2.5"), l => l.Contains("SpiderBite"));
        // Bites start again within the next 6 s, once the 4 s crouch window has ended.
        host.Expect("wait 6", "[Sound] SpiderBite");

        host.Run("press E");
        host.Expect("wait 2.2", "Karakter 10 deneyim");
        // The first floating number shows the fire spell's damage of 100.
        Assert.Equal("100", Engine.Find("DamageIndicators").GetComponentInChildren<DamageIndicator>().text.text);
        Assert.NotEmpty(Engine.Find("XPOrbPool").GetComponentsInChildren<XPOrb>());
        host.Run("wait 5");
        Assert.Empty(Engine.Find("DamageIndicators").GetComponentsInChildren<DamageIndicator>());

        // Six seconds of sprinting forward takes the hero away from the nest, and every spider is
        // recalled to the pool.
        host.Hold("LeftShift W", 6);
        Assert.DoesNotContain(Spiders, g => g.activeSelf);
    }

    [Fact]
    public void Job15_DarkSpider_Bites_GoesHome_DiesForTenXp()
    {
        var host = TestHost.Start("GoatScene");
        var dark = DarkSpiderObject;
        var home = dark.transform.position;
        float health = HeroController.currentHealth;
        Assert.Contains(host.Hold("W", 3).Concat(host.Do("wait 3")), l => l.Contains("YOU TAKE DAMAGE: 20"));
        Assert.NotNull(Engine.Find("SpiderImpactEffect(Clone)"));
        // Each bite costs 13 health, that is 20 minus a defence of 7. Two logged bites, for
        // example, make a drop of 26.
        Assert.Equal(health - 13f * host.Lines.Count(l => l.Contains("YOU TAKE DAMAGE")), HeroController.currentHealth);

        // Moved by hand out of the spider's reach; within 4 s the spider walks back to within 3 m
        // of where it started.
        Hero.transform.position = new Vector3(0, 0, -40);
        host.Run("wait 4");
        Assert.True((dark.transform.position - home).magnitude < 3f);

        // 500 damage kills it in one call, and the death gives 10 XP.
        host.Expect("send DarkSpider TakeDamageSpider 500.0", "Spider Died!", "10 deneyim");
        Assert.Equal(10, HeroController.currentExp);
        host.Run("wait 1.1");
        // The dead spider's object is destroyed about 1.1 s after it dies.
        Assert.Null(Engine.Find("DarkSpider"));
    }

    [Fact]
    public void DarkSpider_WithNoGroundBelow_DoesNotChase()
    {
        var host = TestHost.Start("GoatScene");
        host.Hold("W", 3); // in its reach: it comes
        var lifted = DarkSpiderObject.transform.position + new Vector3(0, 3, 0);
        DarkSpiderObject.transform.position = lifted; // by hand: the scene has ground everywhere
        host.Run("wait 1");
        // A spider with no ground under it stays exactly where it was put for the whole second.
        Assert.Equal(lifted, DarkSpiderObject.transform.position);
    }

    [Fact]
    public void Job16_Mutant_Comes_Punches_TakesSwordDamage_Dies()
    {
        var host = TestHost.Start("GoatScene");
        host.Hold("LeftShift S", 4.67f);
        host.Hold("LeftShift D", 2.5f);
        host.Run("wait 1");
        // After these moves the mutant has not left x 25, accurate to 2 decimals.
        Assert.Equal(25f, Mutant.transform.position.x, 2);
        host.Hold("D", 0.5f);
        host.Run("wait 4");
        Assert.InRange((Mutant.transform.position - HeroAt).magnitude, 2f, 3f);
        // The 93 lost here is what one MutantAttackEvent costs in Mutant_DistanceBands.
        Assert.True(HeroController.currentHealth <= 1000f - 93f);

        // The quotes are parsed away by the host, so the option received is Sword.
        host.Run("send Hero OnOptionSelected \"Sword\"");
        host.Run("press 3");
        host.Run("hold Mouse0");
        host.Expect("wait 1", "Sword hit the mutant. Damage: 20", "TakeDamage Trigger");
        // A hit turns the mutant's animator layer 1 fully on.
        Assert.Equal(1f, Mutant.GetComponent<Animator>().GetLayerWeight(1));
        // Picks the floating number that has no parent; it shows the sword's damage of 20.
        var number = Engine.LiveObjects().First(g => g.name == "DamageIndicator(Clone)" && g.transform.parent == null);
        Assert.Equal("20", number.GetComponent<DamageIndicator>().text.text);
        host.Expect("wait 10", "Helal olsun Mutant");
        host.Run("release Mouse0");
        // Death turns off the mutant's BoxCollider at once, and the object is gone 8 s later.
        Assert.False(Mutant.GetComponent<BoxCollider>().enabled);
        host.Run("wait 8");
        Assert.Null(Engine.Find("Mutant"));
    }

    [Fact]
    public void Job21_Gun_TenShotsASecond_Reloads_ChecksTheLevel()
    {
        var host = TestHost.Start("GoatScene");
        var ammo = TestHost.Get<TMPro.TextMeshProUGUI>("AmmoText");
        int fired = host.Hold("Mouse0", 1).Count(l => l.Contains("[Sound] GunShot"));
        // Holding the button for 1 s fires 9 to 11 shots, which is ten a second allowing for
        // timing at the edges.
        Assert.InRange(fired, 9, 11);
        // The label reads "Bullet:N\nDamage:D", where N is 30 minus the shots fired.
        Assert.Equal("Bullet:" + (30 - fired) + "\nDamage:20", ammo.text);
        Assert.Equal(50f, Engine.Find("Bullet1(Clone)").GetComponent<Rigidbody>().velocity.z, 2);

        host.Run("hold Mouse0");
        host.Run("wait 3");
        // Three more seconds at ten shots a second empties the 30-round magazine; after that the
        // trigger fires nothing.
        Assert.StartsWith("Bullet:0", ammo.text);
        Assert.DoesNotContain(host.Do("wait 0.5"), l => l.Contains("GunShot"));
        host.Run("release Mouse0");
        host.Expect("press F", "Reload started", "[Sound] GunReload");
        host.Run("wait 0.2");
        Assert.StartsWith("Bullet:0", ammo.text);
        // The count stays at 0 for 0.2 s and is refilled by 0.35 s, so a reload ends somewhere in
        // that window.
        host.Expect("wait 0.15", "Reload finished");
        Assert.StartsWith("Bullet:30", ammo.text);
        host.Run("press F");
        Assert.DoesNotContain(host.Hold("Mouse0", 0.25f), l => l.Contains("GunShot")); // none while reloading

        host.Run("point Worker");
        host.Run("click"); // the worker selected: no shots
        // While the worker is selected, holding the button fires nothing.
        Assert.DoesNotContain(host.Hold("Mouse0", 0.5f), l => l.Contains("GunShot"));
        host.Run("mouse 960 100");
        host.Run("click");
        host.Run("wait 0.2");
        Assert.DoesNotContain(host.Do("ui InventoryButton"), l => l.Contains("GunShot")); // over UI: none

        // Level 3 sets the damage to 35 and the time between shots to 0.08 s; the label picks up
        // the new damage within 0.1 s.
        host.Expect("send Gun ChangeBulletPrefab 3", "ChangeBulletPrefab called with level: 3", "New bullet damage: 35");
        Assert.Equal(0.08f, Gun.timeBetweenShots);
        host.Run("wait 0.1");
        Assert.Equal("Bullet:30\nDamage:35", ammo.text);
        host.Expect("send Gun ChangeBulletPrefab 5", "[Warning] ChangeBulletPrefab: Invalid level value! Level: 5");
        host.Hold("Mouse0", 0.2f);
        // After the rejected level 5, firing still works and now spawns Bullet2 clones instead of
        // the Bullet1 seen at the start.
        Assert.NotNull(Engine.Find("Bullet2(Clone)"));
    }

    [Fact]
    public void Spells_OneAtATime_CooldownFillIsRemainingOverFull_AndBlocksTheKey()
    {
        var host = WithStaff();
        var s = SkillScript;
        // SelectMany is lazy, so these commands only run when the next line enumerates sounds;
        // enumerating it a second time would run them again.
        var sounds = new[] { "press E", "press G", "press T", "press R", "press Q", "wait 2" }.SelectMany(host.Do).Where(l => l.StartsWith("[Sound]"));
        // Only the first spell, fire, plays its sound. The cut at " at" strips the position that
        // follows each sound name.
        Assert.Equal(new[] { "[Sound] FireSpell" }, sounds.Select(l => l.Substring(0, l.IndexOf(" at"))).ToArray());
        Assert.Equal(0f, s.rockcooldownImage.fillAmount + s.electriccooldownImage.fillAmount + s.raincooldownImage.fillAmount + s.firingcooldownImage.fillAmount);
        // The fill is remaining time over full cooldown. The values 0.9 after about 2 s, 0.75
        // after 5 s and 0.25 after 15 s all fit a cooldown of 20 s.
        Assert.InRange(s.firecooldownImage.fillAmount, 0.89f, 0.9f);
        host.Run("wait 3");
        Assert.InRange(s.firecooldownImage.fillAmount, 0.74f, 0.76f);
        host.Run("wait 10");
        Assert.InRange(s.firecooldownImage.fillAmount, 0.24f, 0.26f);
        // At about 16.5 s the cooldown is still running, so E casts nothing.
        Assert.DoesNotContain(host.Do("press E").Concat(host.Do("wait 1.5")), l => l.Contains("FireSpell"));
        host.Run("wait 4");
        // At about 20.5 s the fill is back to 0, and E casts again.
        Assert.Equal(0f, s.firecooldownImage.fillAmount);
        host.Run("press E");
        host.Expect("wait 1.1", "[Sound] FireSpell");
    }

    [Fact]
    public void DamageOverTime_StopsWhenTheTargetLeaves()
    {
        var host = WithStaff();
        var spider = Spawn(new Vector3(0, 0, 4));
        int hits = 0;
        System.Action<Vector3, float> hurt = (p, d) => hits++;
        SpiderScript.OnSpiderDamaged += hurt;
        host.Run("press R");
        host.Run("wait 3.6");
        // The rain hits a spider inside it twice in 3.6 s; once the spider is moved 45 m away, no
        // further hit comes.
        Assert.Equal(2, hits);
        spider.transform.position = new Vector3(45, 0, 4);
        host.Run("wait 3");
        SpiderScript.OnSpiderDamaged -= hurt;
        Assert.Equal(2, hits);

        // Rain, electric, fire: each spider inside has its own loop.
        foreach (var key in new[] { "R", "T", "E" })
        {
            host = WithStaff();
            var (a, b) = (Spawn(new Vector3(-1, 0, 4)), Spawn(new Vector3(1, 0, 4)));
            int aHits = 0, bHits = 0;
            // A hit is credited to a only when it lands at a's current position; any other hit
            // counts for b.
            hurt = (p, d) => { if (p == a.transform.position) aHits++; else bHits++; };
            void Move(float x, string wait) { a.transform.position = new Vector3(x, 0, 4); host.Run("wait " + wait); }
            SpiderScript.OnSpiderDamaged += hurt;
            host.Run("press " + key);
            host.Run("wait 1.5");
            Move(45, "1"); // a leaves before the first hit; b still takes it
            Assert.Equal((0, 1), (aHits, bHits));
            Move(-1, "0.1"); Move(45, "0.1"); Move(-1, "0.9"); // out and back in: one loop, not two
            Assert.Equal(0, aHits);
            host.Run("wait 0.6");
            // a was inside for 0.9 s after its last entry without a hit, then was hit once within
            // the next 0.6 s. Two loops, one from each entry, would have given an extra hit.
            Assert.Equal(1, aHits);
            Move(45, "3");
            SpiderScript.OnSpiderDamaged -= hurt;
            Assert.Equal(1, aHits);
        }
    }

    [Fact]
    public void SpiderPool_ReusedUpToTheCap_RecalledWhenFar()
    {
        var host = TestHost.Start("GoatScene");
        HeroController.defense = 1000f; // by hand: the hero must outlive 30 s of bites
        Hero.transform.position = new Vector3(0, 0, -55); // by hand, as the later moves: the rule is the pool's, not the walk's
        host.Run("wait 20");
        // After 20 s there are 10 spider objects and at most 8 of them are active at once.
        Assert.Equal((10, 8), (Spiders.Length, Spiders.Count(g => g.activeSelf)));

        var victim = Spiders.First(g => g.activeSelf);
        victim.GetComponent<SpiderScript>().TakeDamageSpider(100);
        host.Run("wait 1.1");
        // Killing a spider sends it back to the pool about 1.1 s later.
        Assert.False(victim.activeSelf);
        host.Run("wait 12");
        // Twelve seconds later 8 are active again and there are still only 10 objects, so the idle
        // spider was reused rather than a new one made.
        Assert.Equal((10, 8), (Spiders.Length, Spiders.Count(g => g.activeSelf)));

        // Hero off the ground (no jump lasts 3 s, so lifted by hand): they walk home.
        Hero.GetComponent<CharacterController>().enabled = false;
        Hero.transform.position = new Vector3(0, 10, -55);
        host.Run("wait 3");
        // While the hero is off the ground, every active spider has moved more than 9 m from the
        // spot under the hero.
        Assert.All(Spiders.Where(g => g.activeSelf), g => Assert.True((g.transform.position - new Vector3(0, 0, -55)).magnitude > 9f));

        Hero.transform.position = new Vector3(0, 0, -20);
        host.Run("wait 0.1");
        // At z -20 the hero is out of the nest's reach, and every spider is recalled within 0.1 s.
        Assert.DoesNotContain(Spiders, g => g.activeSelf);
    }

    [Fact]
    public void Mutant_DistanceBands()
    {
        var host = TestHost.Start("GoatScene");
        var anim = Mutant.GetComponent<Animator>();
        // Joins the animator bools that are true, in a fixed order, so a single state compares as
        // its own name.
        string State() => string.Join(",", new[] { "isWalking", "isSprintRun", "isAttack", "isAttack1", "isCheering" }.Where(anim.GetBool));
        // Each distance sets exactly one state, or none at 12 m: sprint at 10.5 m, walk at 6 m,
        // attack at 2.5 m, and the second attack at 1.5 m.
        foreach (var (dist, state) in new[] { (12f, ""), (10.5f, "isSprintRun"), (6f, "isWalking"), (2.5f, "isAttack"), (1.5f, "isAttack1") })
        {
            Mutant.transform.position = HeroAt + new Vector3(dist, 0, 0);
            host.Run("wait 0.02");
            Assert.Equal(state, State());
        }
        // Attack events hurt only within that attack's range.
        float health = HeroController.currentHealth;
        host.Run("send Mutant MutantAttackEvent");
        Mutant.transform.position = HeroAt + new Vector3(4, 0, 0);
        host.Run("send Mutant MutantAttackHookPunchEvent");
        Assert.Equal(health - 43f, HeroController.currentHealth);
        Mutant.transform.position = HeroAt + new Vector3(2.9f, 0, 0);
        host.Run("send Mutant MutantAttackHookPunchEvent");
        host.Run("send Mutant MutantAttackEvent");
        // Each event hurts only if the mutant is within that event's own reach at the moment it is
        // sent, so the totals 43 and 93 depend on the distance at each send.
        Assert.Equal(health - 43f - 93f, HeroController.currentHealth);
        host.Run("send Hero TakeDamageCharacter 5000.0");
        host.Run("wait 0.02");
        // Once the hero is dead, the only true bool left is the cheer.
        Assert.Equal("isCheering", State());
    }
}
