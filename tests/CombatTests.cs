using System.Linq;
using UnityEngine;
using Xunit;
using static GoatScene;

/// <summary>Jobs 12-16 and 21 through the example's GoatScene, then the rules they rest on.</summary>
public class CombatTests
{
    static Host Goat(bool staff = false)
    {
        foreach (var k in new[] { KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.LeftShift }) Input.SetKey(k, false);
        Input.SetMouseButton(0, false);
        var host = TestHost.Start("GoatScene");
        if (staff) Do(host, "send Hero OnOptionSelected Staff", "press Alpha2");
        return host;
    }

    static string[] Do(Host host, params string[] commands) => commands.SelectMany(c => host.Do(c)).ToArray();

    static string[] Sprint(Host host, string key, string seconds) =>
        Do(host, "hold LeftShift", "hold " + key, "wait " + seconds, "release " + key, "release LeftShift");

    static void Has(string[] lines, params string[] texts)
    {
        foreach (var t in texts) Assert.True(lines.Any(l => l.Contains(t)), "no '" + t + "' in:\n" + string.Join("\n", lines));
    }

    static Vector3 HeroAt => Hero.transform.position;
    static GameObject[] Spiders => Engine.LiveObjects().Where(g => g.name == "Spider(Clone)").ToArray();

    static SpiderScript Spawn(Vector3 at)
    {
        var spider = Spiders.First(g => !g.activeSelf).GetComponent<SpiderScript>();
        spider.OnSpawn(at, Hero.transform, SpiderNest);
        return spider;
    }

    [Fact]
    public void Job12_Spells_NeedTheStaff_SpawnAtTheirPoints_GiveMovementBack()
    {
        var host = Goat();
        host.Run("press G");
        Assert.Null(Engine.Find("Rock(Clone)"));
        WorkerPanel.SetActive(true);
        Do(host, "send Hero OnOptionSelected Staff", "press Alpha2");
        Assert.True(MagicPanel.activeSelf && !WorkerPanel.activeSelf);

        Has(Do(host, "press G", "wait 1.1", "hold W"), "[Sound] RockSpell");
        var rock = Engine.Find("Rock(Clone)");
        Assert.True(rock.transform.position.y > 1f && rock.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.Equal(0f, HeroAt.z);
        Do(host, "wait 1", "release W");
        Assert.True(HeroAt.z > 0.1f);

        Do(host, "press E", "wait 1.1");
        Assert.Equal("FirePoint", Engine.Find("FireEffect(Clone)").transform.parent.name);
        host.Run("wait 5");
        Assert.Null(Engine.Find("FireEffect(Clone)"));
        host.Run("wait 19");
        Assert.Null(Engine.Find("Rock(Clone)"));
        host.Run("press Alpha1");
        Assert.False(MagicPanel.activeSelf);
    }

    [Fact]
    public void Job13_SpellEffects_WakeGemsOnce_BurnBranches_HitSpiders()
    {
        var host = Goat(staff: true);
        Sprint(host, "S", "2");
        Has(Do(host, "press G", "wait 2.5"), "Dark Gem setaktif", "[Sound] DarkGemOn1", "Aktif edilen taş: DarkGem2");
        Has(Do(host, "press E", "wait 2.5"), "Aktif edilen taş: DataGem1", "Particle effect played locally.");
        Assert.True(Engine.Find("DryBranchsBurnEffect").activeSelf);
        Has(Do(host, "press R", "wait 2.5"), "[Sound] BranchesBurn", "Life Gem setaktif", "[Sound] LifeGemOn2");
        Has(Do(host, "press T", "wait 2.5"), "Power stone setaktif", "[Sound] PowerGemOn1");
        host.Run("wait 2");
        Assert.Null(Engine.Find("DryBranchsBlock"));
        Assert.True(Engine.Find("PowerGems/PowerGem2").activeSelf);
        Assert.Equal(2, host.Lines.Count(l => l.Contains("Aktif edilen taş: LifeGem")));

        // A spider under the rock: hit and pushed; the firing shot finishes it.
        host.Run("wait 3");
        var spider = Spawn(HeroAt + new Vector3(0, 0, -2.5f));
        host.Run("wait 0.1");
        float z = spider.transform.position.z;
        Has(Do(host, "press G", "wait 1.2"), "Rock hit a spider. Damage: 20");
        Assert.True(spider.transform.position.z < z - 0.1f);
        host.Run("wait 2");
        int deaths = 0;
        System.Action<int> died = xp => deaths++;
        SpiderScript.OnSpiderDied += died;
        Do(host, "press Q", "wait 1");
        SpiderScript.OnSpiderDied -= died;
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void Job14_SpiderWaves_Bite_DieForXp_AreRecalled()
    {
        var host = Goat(staff: true);
        Sprint(host, "S", "10");
        Has(Do(host, "wait 8"), "[Sound] SpiderBite");
        Assert.InRange(Spiders.Count(g => g.activeSelf), 3, 8);
        // Crouching (the crouch clip's event): ignored for 4 s.
        Do(host, "send Hero OnCrouchAnimationEvent", "wait 1");
        Assert.DoesNotContain(Do(host, "wait 2.5"), l => l.Contains("SpiderBite"));
        Has(Do(host, "wait 6"), "[Sound] SpiderBite");

        Has(Do(host, "press E", "wait 2.2"), "Karakter 10 deneyim");
        Assert.Equal("100", Engine.Find("DamageIndicators").GetComponentInChildren<DamageIndicator>().text.text);
        Assert.NotEmpty(Engine.Find("XPOrbPool").GetComponentsInChildren<XPOrb>());
        host.Run("wait 5");
        Assert.Empty(Engine.Find("DamageIndicators").GetComponentsInChildren<DamageIndicator>());

        Sprint(host, "W", "6");
        Assert.DoesNotContain(Spiders, g => g.activeSelf);
    }

    [Fact]
    public void Job15_DarkSpider_Bites_GoesHome_DiesForTenXp()
    {
        var host = Goat();
        var dark = DarkSpiderObject;
        var home = dark.transform.position;
        float health = HeroController.currentHealth;
        Has(Do(host, "hold W", "wait 3", "release W", "wait 3"), "YOU TAKE DAMAGE: 20");
        Assert.NotNull(Engine.Find("SpiderImpactEffect(Clone)"));
        Assert.Equal(health - 13f * host.Lines.Count(l => l.Contains("YOU TAKE DAMAGE")), HeroController.currentHealth);

        Hero.transform.position = new Vector3(0, 0, -40);
        host.Run("wait 4");
        Assert.True((dark.transform.position - home).magnitude < 3f);

        Has(Do(host, Enumerable.Repeat("send DarkSpider TakeDamageSpider 60.0", 3).ToArray()), "Spider Died!", "10 deneyim");
        Assert.Equal(10, HeroController.currentExp);
        host.Run("wait 1.1");
        Assert.Null(Engine.Find("DarkSpider"));
    }

    [Fact]
    public void Job16_Mutant_Comes_Punches_TakesSwordDamage_Dies()
    {
        var host = Goat();
        Sprint(host, "S", "4.67");
        Sprint(host, "D", "2.5");
        host.Run("wait 1");
        Assert.Equal(25f, Mutant.transform.position.x, 2);
        Do(host, "hold D", "wait 0.5", "release D", "wait 4");
        Assert.InRange((Mutant.transform.position - HeroAt).magnitude, 2f, 3f);
        Assert.True(HeroController.currentHealth <= 1000f - 93f);

        HeroLevelUp.chosenSword = true;
        Has(Do(host, "press Alpha3", "hold Mouse0", "wait 1"), "Sword hit the mutant. Damage: 20", "TakeDamage Trigger");
        Assert.Equal(1f, Mutant.GetComponent<Animator>().GetLayerWeight(1));
        var number = Engine.LiveObjects().First(g => g.name == "DamageIndicator(Clone)" && g.transform.parent == null);
        Assert.Equal("20", number.GetComponent<DamageIndicator>().text.text);
        Has(Do(host, "wait 10", "release Mouse0"), "Helal olsun Mutant");
        Assert.False(Mutant.GetComponent<BoxCollider>().enabled);
        host.Run("wait 8");
        Assert.Null(Engine.Find("Mutant"));
    }

    [Fact]
    public void Job21_Gun_TenShotsASecond_Reloads_ChecksTheLevel()
    {
        var host = Goat();
        var ammo = TestHost.Get<TMPro.TextMeshProUGUI>("AmmoText");
        int fired = Do(host, "hold Mouse0", "wait 1", "release Mouse0").Count(l => l.Contains("[Sound] GunShot"));
        Assert.InRange(fired, 9, 11);
        Assert.Equal("Bullet:" + (30 - fired) + "\nDamage:20", ammo.text);
        Assert.Equal(50f, Engine.Find("Bullet1(Clone)").GetComponent<Rigidbody>().velocity.z, 2);

        Do(host, "hold Mouse0", "wait 3");
        Assert.StartsWith("Bullet:0", ammo.text);
        Assert.DoesNotContain(Do(host, "wait 0.5", "release Mouse0"), l => l.Contains("GunShot"));
        Has(Do(host, "press F", "wait 0.2"), "Reload started", "[Sound] GunReload");
        Assert.StartsWith("Bullet:0", ammo.text);
        Has(Do(host, "wait 0.15"), "Reload finished");
        Assert.StartsWith("Bullet:30", ammo.text);

        Has(Do(host, "send Gun ChangeBulletPrefab 3"), "ChangeBulletPrefab called with level: 3", "New bullet damage: 35");
        Assert.Equal(0.08f, Gun.timeBetweenShots);
        Has(Do(host, "send Gun ChangeBulletPrefab 5"), "[Warning] ChangeBulletPrefab: Invalid level value! Level: 5");
        Do(host, "hold Mouse0", "wait 0.2", "release Mouse0");
        Assert.NotNull(Engine.Find("Bullet2(Clone)"));
    }

    [Fact]
    public void Spells_OneAtATime_CooldownFillIsRemainingOverFull_AndBlocksTheKey()
    {
        var host = Goat(staff: true);
        var s = SkillScript;
        var sounds = Do(host, "press E", "press G", "press T", "press R", "press Q", "wait 2").Where(l => l.StartsWith("[Sound]"));
        Assert.Equal(new[] { "[Sound] FireSpell" }, sounds.Select(l => l.Substring(0, l.IndexOf(" at"))).ToArray());
        Assert.Equal(0f, s.rockcooldownImage.fillAmount + s.electriccooldownImage.fillAmount + s.raincooldownImage.fillAmount + s.firingcooldownImage.fillAmount);
        Assert.InRange(s.firecooldownImage.fillAmount, 0.89f, 0.9f);
        host.Run("wait 3");
        Assert.InRange(s.firecooldownImage.fillAmount, 0.74f, 0.76f);
        host.Run("wait 10");
        Assert.InRange(s.firecooldownImage.fillAmount, 0.24f, 0.26f);
        Assert.DoesNotContain(Do(host, "press E", "wait 1.5"), l => l.Contains("FireSpell"));
        host.Run("wait 4");
        Assert.Equal(0f, s.firecooldownImage.fillAmount);
        Has(Do(host, "press E", "wait 1.1"), "[Sound] FireSpell");
    }

    [Fact]
    public void DamageOverTime_StopsWhenTheTargetLeaves()
    {
        var host = Goat(staff: true);
        var spider = Spawn(new Vector3(0, 0, 4));
        int hits = 0;
        System.Action<Vector3, float> hurt = (p, d) => hits++;
        SpiderScript.OnSpiderDamaged += hurt;
        Do(host, "press R", "wait 3.6");
        Assert.Equal(2, hits);
        spider.transform.position = new Vector3(45, 0, 4);
        host.Run("wait 3");
        SpiderScript.OnSpiderDamaged -= hurt;
        Assert.Equal(2, hits);
    }

    [Fact]
    public void SpiderPool_ReusedUpToTheCap_RecalledWhenFar()
    {
        var host = Goat();
        HeroController.defense = 1000f;
        Hero.transform.position = new Vector3(0, 0, -55);
        host.Run("wait 20");
        Assert.Equal((10, 8), (Spiders.Length, Spiders.Count(g => g.activeSelf)));

        var victim = Spiders.First(g => g.activeSelf);
        victim.GetComponent<SpiderScript>().TakeDamageSpider(100);
        host.Run("wait 1.1");
        Assert.False(victim.activeSelf);
        host.Run("wait 12");
        Assert.Equal((10, 8), (Spiders.Length, Spiders.Count(g => g.activeSelf)));

        // Hero off the ground: they walk home.
        Hero.GetComponent<CharacterController>().enabled = false;
        Hero.transform.position = new Vector3(0, 10, -55);
        host.Run("wait 3");
        Assert.All(Spiders.Where(g => g.activeSelf), g => Assert.True((g.transform.position - new Vector3(0, 0, -55)).magnitude > 9f));

        Hero.transform.position = new Vector3(0, 0, -20);
        host.Run("wait 0.1");
        Assert.DoesNotContain(Spiders, g => g.activeSelf);
    }

    [Fact]
    public void Mutant_DistanceBands()
    {
        var host = Goat();
        var anim = Mutant.GetComponent<Animator>();
        string State() => string.Join(",", new[] { "isWalking", "isSprintRun", "isAttack", "isAttack1", "isCheering" }.Where(anim.GetBool));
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
        Assert.Equal(health - 43f - 93f, HeroController.currentHealth);
        HeroController.playerDead = true;
        host.Run("wait 0.02");
        Assert.Equal("isCheering", State());
    }
}
