using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

/// <summary>
/// "GoatScene", combat part (issue 6, jobs 12-16 and 21): the spell prefabs, the gems and the dry branches the
/// spells wake, the spider nest with its damage numbers and XP orbs, the mutant and the hero's gun.
/// Layout (behind the camera, out of the screen's way): sprinting S for 2 s brings the hero to the spell site
/// (gems and dry branches in reach of the spells cast southwards); the nest is far south at z = -75 (waves start
/// within 25, recall past 50); the mutant stands south-east at (25, 0, -25) (sprint S to its row, then D).
/// </summary>
public static partial class GoatScene
{
    public static SpiderSystem SpiderNest;
    public static MutantController Mutant;
    public static GunFireScript Gun;
    public static GameObject DryBranches, CombatIndicatorPrefab;

    static partial void BuildCombat()
    {
        CombatIndicators();
        CombatSpells();
        CombatGems();
        CombatSpiders();
        CombatMutant();
        CombatGun();
    }

    /// <summary>Damage numbers: the spiders' pool (DamageIndicatorManager) and the prefab the mutant makes.</summary>
    static void CombatIndicators()
    {
        CombatIndicatorPrefab = Prefab("DamageIndicator");
        var indicator = CombatIndicatorPrefab.AddComponent<DamageIndicator>();
        indicator.text = CombatIndicatorPrefab.AddComponent<Text>();
        var manager = Obj<DamageIndicatorManager>("DamageIndicators");
        manager.damageIndicatorPrefab = indicator;
        manager.poolSize = 10;

        var orb = Prefab("XPOrb");
        orb.AddComponent<XPOrb>();
        var orbs = Obj<XPOrbPool>("XPOrbPool");
        orbs.orbPrefab = orb;
        orbs.poolSize = 10;
    }

    /// <summary>The five spells' prefabs: a thrown rock and four effects whose triggers reach in front of the
    /// hero (clear of the hero's own controller).</summary>
    static void CombatSpells()
    {
        var rock = Prefab("Rock");
        Box(rock, new Vector3(1.5f, 1.5f, 1.5f), default, true);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<RockScript>();
        SkillScript.rockPrefab = rock;

        SkillScript.fireEffectPrefab = CombatSpell<FireFlameScript>("FireEffect", new Vector3(4, 2, 3), new Vector3(0, 1, 0));
        SkillScript.electricEffectPrefab = CombatSpell<ElectricMagicScript>("ElectricEffect", new Vector3(4, 2, 4), new Vector3(0, 1, 0));
        SkillScript.rainEffectPrefab = CombatSpell<RainMagicScript>("RainEffect", new Vector3(6, 4, 6), new Vector3(0, 2, 0));
        SkillScript.firingEffectPrefab = CombatSpell<FiringShotScript>("FiringEffect", new Vector3(1, 1, 4), new Vector3(0, 0, 2));
    }

    static GameObject CombatSpell<T>(string name, Vector3 size, Vector3 center) where T : Component
    {
        var fx = EffectPrefab(name, 1f, 1f);
        Box(fx, size, center, true);
        fx.AddComponent<T>();
        return fx;
    }

    /// <summary>The spell site: a gem activator per spell (tagged with the trigger tag that spell wakes) and a
    /// dry-branch block that fire burns. The rock's gems hang above the path, the others stand beside it.</summary>
    static void CombatGems()
    {
        CombatGem("DarkGems", "DarkGemTrigger", new Vector3(0, 5, -13), new Vector3(2, 5, 3));
        CombatGem("DataGems", "DataGemTrigger", new Vector3(-2, 1, -15), new Vector3(1.4f, 2, 4));
        CombatGem("LifeGems", "LifeGemTrigger", new Vector3(-2.5f, 1, -18), new Vector3(1.4f, 2, 3));
        CombatGem("PowerGems", "PowerGemTrigger", new Vector3(2, 1, -17), new Vector3(1.4f, 2, 2));

        DryBranches = Obj("DryBranchsBlock", null, new Vector3(2.2f, 0, -14.5f));
        DryBranches.tag = "DryBranchs";
        Box(DryBranches, new Vector3(1.4f, 1.5f, 1.4f), new Vector3(0, 0.75f, 0));
        var burn = DryBranches.AddComponent<DryBranchsBurnedCollider>();
        var effect = Obj("DryBranchsBurnEffect", null, DryBranches.transform.position);
        effect.AddComponent<ParticleSystem>();
        effect.SetActive(false);
        burn.destructionEffectObject = effect;
        burn.burnSound = Clip("BranchesBurn", 2f);
    }

    static void CombatGem(string name, string tag, Vector3 pos, Vector3 size)
    {
        var go = Obj(name, null, pos);
        go.tag = tag;
        Box(go, size, default, true);
        var activator = go.AddComponent<GemActivator>();
        activator.gems = new System.Collections.Generic.List<GemActivator.GemData>();
        string kind = name.Replace("Gems", "");
        for (int i = 1; i <= 2; i++)
        {
            var gem = Obj(kind + "Gem" + i, go, new Vector3(i - 1.5f, 0, 0));
            gem.SetActive(false);
            activator.gems.Add(new GemActivator.GemData { gemObject = gem, activationSound = Clip(kind + "GemOn" + i, 1f) });
        }
    }

    /// <summary>The nest far south and its spider: agent, body, solid collider tagged "Spider", and an animator
    /// whose attack clip (started by the attack trigger) calls AttackSpider.</summary>
    static void CombatSpiders()
    {
        var spider = Prefab("Spider");
        spider.tag = "Spider";
        Box(spider, new Vector3(1.2f, 0.8f, 1.2f), new Vector3(0, 0.4f, 0));
        var body = spider.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 5f;
        var agent = spider.AddComponent<NavMeshAgent>();
        agent.speed = 3.5f;
        agent.stoppingDistance = 3f;
        var c = Controller("Spider");
        Anim(c, "walk", 1f, "isWalking", true);
        Anim(c, "attack1", 1f, "isTriggerAttack", false, (0.5f, "AttackSpider"));
        Anim(c, "die", 1f, "isDeadSpider");
        AnimatorOn(spider, c);
        var script = spider.AddComponent<SpiderScript>();
        Serialized(script, "detectionDistance", 30f);
        Serialized(script, "damageIndicatorPrefab", CombatIndicatorPrefab);

        SpiderNest = Obj<SpiderSystem>("SpiderNest", null, new Vector3(0, 0, -75));
        SpiderNest.spiderPrefab = spider;
        SpiderNest.player = Hero.transform;
        SpiderNest.maxSpiderCount = 8;
        SpiderNest.spawnRadius = 6f;
        SpiderNest.detectionDistance = 25f;
        SpiderNest.despawnDistance = 50f;
        SpiderNest.poolSize = 10;
        SpiderNest.longBreakTime = 10f;
    }

    /// <summary>The mutant with its clips (attack events on the attack clips) and its damage layer, which
    /// starts unlit as set in its controller.</summary>
    static void CombatMutant()
    {
        var go = Obj("Mutant", null, new Vector3(25, 0, -25));
        go.tag = "Enemy";
        Box(go, new Vector3(1.5f, 2.5f, 1.5f), new Vector3(0, 1.25f, 0));
        go.AddComponent<Rigidbody>();
        var c = Controller("Mutant", "MutantTakeDamageLayer");
        Anim(c, "MutantWalk", 1f, "isWalking", true);
        Anim(c, "MutantSprint", 0.8f, "isSprintRun", true);
        Anim(c, "MutantHookPunch", 1.5f, "isAttack", true, (0.8f, "MutantAttackHookPunchEvent"));
        Anim(c, "MutantAttack", 1.2f, "isAttack1", true, (0.6f, "MutantAttackEvent"));
        Anim(c, "MutantCheer", 2f, "isCheering", true);
        Anim(c, "MutantDie", 3f, "die");
        Anim(c, "MutantTakeDamage", 0.5f, "TakeDamage").layer = 1;
        AnimatorOn(go, c).SetLayerWeight(1, 0f);
        Mutant = go.AddComponent<MutantController>();
        Mutant.playerTransform = Hero.transform;
        Mutant.damageIndicatorPrefab = CombatIndicatorPrefab;
    }

    /// <summary>The gun in the hero's hand: the muzzle's right axis points where the hero faces; three bullets.</summary>
    static void CombatGun()
    {
        var gun = Obj("Gun", Hero, new Vector3(0.3f, 1.2f, 0.6f));
        Source(gun);
        var muzzle = Obj("Muzzle", gun, new Vector3(0, 0, 0.4f));
        muzzle.transform.rotation = Hero.transform.rotation * Quaternion.Euler(0, -90, 0);
        Gun = gun.AddComponent<GunFireScript>();
        Gun.AtesCikisNoktasi = muzzle;
        Gun.MuzzleFlash = Obj<ParticleSystem>("MuzzleFlash", muzzle);
        Gun.reloadSound = Clip("GunReload", 0.3f);
        Gun.atesSound = Clip("GunShot", 0.1f);
        Gun.mermiText = UiTmp("AmmoText", Canvas);

        var bullets = So<BulletScriptable>("Bullets");
        bullets.bulletPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var b = Prefab("Bullet" + (i + 1));
            b.AddComponent<Rigidbody>().useGravity = false;
            bullets.bulletPrefabs[i] = b;
        }
        bullets.bulletDamages = new[] { 20f, 35f, 50f };
        bullets.bulletSounds = new[] { Clip("Bullet1Shot", 0.1f), Clip("Bullet2Shot", 0.1f), Clip("Bullet3Shot", 0.1f) };
        bullets.bulletFireRates = new[] { 0.1f, 0.08f, 0.05f };
        Gun.bulletScriptable = bullets;

        Gun.workerController = WorkerControl;
    }
}
