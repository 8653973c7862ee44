/*
 * Builds the GoatScene object graph in code. Each step creates objects with the Build helpers,
 * wires them into the game scripts' fields, and keeps the key objects in public static fields for
 * later steps and for the partial hooks. Order in Build matters: BuildHero must run before
 * BuildHeroUi, BuildDarkSpider and BuildEffects, which read Hero, HeroController, HeroMover,
 * HeroLevelUp and SkillScript. The five partial hooks run last, once every static field is set. A
 * hook with no implementing declaration is simply not called.
 */
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// "GoatScene", the game. This part (issue 4): ground, camera, EventSystem, AudioManager, the hero with its
/// animator, weapons and UI, the test character, a dark spider and the hit-effect pool. The other job groups
/// add their objects in their own partial files through the hooks called at the end of Build.
/// </summary>
public static partial class GoatScene
{
    /// <summary>
    /// Assigned on each Build, so they point at objects of the most recently built scene.
    /// </summary>
    public static GameObject Ground, Hero, Canvas, RespawnCanvas, LevelUpPanel, MagicPanel, WorkerPanel;
    public static GameObject SwordHolder, StaffHolder, DarkSpiderObject, Astronot;
    public static Ch40Controller HeroController;
    public static LevelUpScript HeroLevelUp;
    public static Ch40SkillScript SkillScript;
    public static ThirdPersonController HeroMover;
    public static Animator HeroAnimator;
    public static AudioManager Audio;
    public static EffectPool Effects;
    public static Button ChestButton;

    /// <summary>
    /// Partial methods must return void and take no access modifier; another part of this class may
    /// supply a body or leave them out.
    /// </summary>
    static partial void BuildInventory();
    static partial void BuildCombat();
    static partial void BuildWorld();
    static partial void BuildWorker();
    static partial void BuildDressing();

    public static void Build()
    {
        // WorkerController projects onto colliders on its TERRAIN_LAYER ("Default", layer 0) tagged "Terrain".
        Ground = Obj("Ground");
        Ground.tag = "Terrain";
        Ground.layer = LayerMask.NameToLayer("Default");
        Ground.AddComponent<TerrainCollider>();

        // Host's point command projects through Camera.main, so this scene needs the camera made
        // here.
        MainCamera(new Vector3(0, 6, -10), new Vector3(0, 1, 0));
        Events();
        BuildAudioManager();
        BuildHero();
        BuildHeroUi();
        BuildAstronot();
        BuildDarkSpider();
        BuildEffects();

        // The job hooks come after the core objects, so they can use Hero, Canvas, Audio and the
        // other fields above.
        BuildInventory();
        BuildWorker();
        BuildCombat();
        BuildWorld();
        BuildDressing();
    }

    static void BuildAudioManager()
    {
        Audio = Obj<AudioManager>("AudioManager");
        // Public AudioManager fields are set directly; the hero's private fields further down go
        // through Serialized instead.
        Audio.buttonClickSound = Clip("ButtonClick", 0.2f);
        Audio.pickupSound = Clip("Pickup", 0.5f);
        Audio.envanterFullSound = Clip("InventoryFull", 0.5f);
        Audio.teleportSound = Clip("Teleport", 1f);
        Audio.levelUpSound = Clip("LevelUp", 2f);
        Audio.greenPotSound = Clip("GreenPot", 1f);
        Audio.swordSwingSound = Clip("SwordSwing", 0.5f);
        Audio.takenDamageSound = Clip("TakenDamage", 0.5f);
        Audio.interactionSound = Clip("GoatInteraction", 2f);
        Audio.stpatricPanelCancelSound = Clip("GoatPanelCancel", 1f);
        Audio.spiderBiteClip = Clip("SpiderBite", 0.8f);
    }

    /// <summary>Hero clips: jump, death and crouch on the base layer, the swing on the sword layer (heard only while
    /// the sword is held), the five spells on the wizard layer; each clip's events are the calls the scripts expect.</summary>
    static RuntimeAnimatorController HeroAnimatorController()
    {
        var c = Controller("Ch40", "HandEmpty Layer", "Sword Layer", "Wizard Layer");
        // Layer indexes are looked up by name, so reordering the Controller arguments still puts
        // each clip on its layer.
        int sword = c.layers.IndexOf("Sword Layer"), wizard = c.layers.IndexOf("Wizard Layer");
        Anim(c, "Jump", 0.6f, "Jump");
        Anim(c, "Die", 2f, "Die");
        Anim(c, "Crouch", 1f, "Crouch", true, (0.3f, "OnCrouchAnimationEvent"));
        Anim(c, "SwordAttack", 1f, "isSwordAttack", true, (0.5f, "OnSwordAttackAnimationEvent")).layer = sword;
        // Each spell clip fires its cast event at 1 and its finish event at 1.9, just under the 2
        // passed before the parameter name.
        Anim(c, "RockMagic", 2f, "isRockMagic", false, (1f, "OnRockAnimationEvent"), (1.9f, "RockAnimationFinished")).layer = wizard;
        Anim(c, "FireMagic", 2f, "isFireMagic", false, (1f, "OnFireAnimationEvent"), (1.9f, "FireAnimationFinished")).layer = wizard;
        Anim(c, "RainMagic", 2f, "isRainMagic", false, (1f, "OnRainAnimationEvent"), (1.9f, "RainAnimationFinished")).layer = wizard;
        Anim(c, "ElectricMagic", 2f, "isElectricMagic", false, (1f, "OnElectricAnimationEvent"), (1.9f, "ElectricAnimationFinished")).layer = wizard;
        Anim(c, "Firing", 1f, "isFiring", false, (0.5f, "OnFiringAnimationEvent"), (0.9f, "FiringAnimationFinished")).layer = wizard;
        return c;
    }

    static void BuildHero()
    {
        Hero = Obj("Hero");
        // Tagged "Player".
        Hero.tag = "Player";
        Hero.AddComponent<CharacterController>();
        HeroAnimator = AnimatorOn(Hero, HeroAnimatorController());
        HeroMover = Hero.AddComponent<ThirdPersonController>();
        var source = Source(Hero);

        // Weapons: the sword's trigger sweeps the 2 m in front of the hero, from knee to head height.
        SwordHolder = Obj("SwordHolder", Hero, new Vector3(0, 1f, 0.3f));
        var blade = Obj("Sword", SwordHolder);
        blade.tag = "Sword";
        // Assuming the first vector is the box size and the second its center, the trigger spans
        // height 0.3 to 1.7 (holder at 1, half-height 0.7) and depth 0.3 to 2.3 (holder at 0.3,
        // center 1, half-depth 1).
        Box(blade, new Vector3(1f, 1.4f, 2f), new Vector3(0, 0, 1f), true);
        blade.AddComponent<Sword>();
        StaffHolder = Obj("StaffHolder", Hero, new Vector3(-0.4f, 1f, 0.5f));
        Obj("MagicStaff", StaffHolder);

        // A root object, not a child of the hero, so it stays put when the hero moves.
        var respawn = Obj("RespawnPoint", null, new Vector3(-5, 0, -5));

        HeroController = Hero.AddComponent<Ch40Controller>();
        HeroController.swordHolder = SwordHolder;
        HeroController.asaHolder = StaffHolder;
        HeroController.respawnPoint = respawn.transform;
        HeroController.crouchEffectPrefab = EffectPrefab("CrouchEffect", 4f, 1f);
        HeroController.greenPotUseEffect = EffectPrefab("GreenPotEffect", 1f, 1f);
        HeroController.darknessEffectPrefab = EffectPrefab("DarknessEffect", 30f, 1f);
        // Serialized sets a private field by name, so the string must match the field's name in
        // the script exactly.
        Serialized(HeroController, "levelUpEffectPrefab", EffectPrefab("LevelUpEffect", 2f, 2f));
        Serialized(HeroController, "deathSound", Clip("Death", 1.5f));
        Hero.AddComponent<Ch40MovementScript>();

        HeroLevelUp = Hero.AddComponent<LevelUpScript>();
        Serialized(HeroLevelUp, "ch4OController", HeroController);
        Serialized(HeroLevelUp, "thirdPersonController", HeroMover);
        Serialized(HeroLevelUp, "audioSource", source);
        // For "olric", big becomes "Olric", so olricSprite gets Pic("OlricIcon") and olricSound
        // gets Clip("OlricChosen", 1f).
        foreach (var a in new[] { "sword", "staff", "chest", "olric", "kick", "crouch" })
        {
            string big = char.ToUpper(a[0]) + a.Substring(1);
            Serialized(HeroLevelUp, a + "Sprite", Pic(big + "Icon"));
            Serialized(HeroLevelUp, a + "Sound", Clip(big + "Chosen", 1f));
        }

        SkillScript = Hero.AddComponent<Ch40SkillScript>();
        SkillScript.currentLevel = 1;
        SkillScript.asaHolder = StaffHolder;
        // The cast points are children of the hero at fixed offsets, so they move and turn with
        // it.
        SkillScript.pointRockTransform = Obj("RockPoint", Hero, new Vector3(0, 1, 2)).transform;
        SkillScript.pointFireTransform = Obj("FirePoint", Hero, new Vector3(0, 0, 4)).transform;
        SkillScript.pointRainTransform = Obj("RainPoint", Hero, new Vector3(0, 0, 6)).transform;
        SkillScript.pointElectricTransform = Obj("ElectricPoint", Hero, new Vector3(0, 0, 5)).transform;
        SkillScript.pointFiringTransform = Obj("FiringPoint", Hero, new Vector3(0, 1, 1)).transform;
        SkillScript.durationOfFireEffect = 5f;
        SkillScript.durationOfRainEffect = 6f;
        SkillScript.durationOfElectricEffect = 4f;
        SkillScript.durationOfFiringEffect = 2f;
        SkillScript.rockSoundClip = Clip("RockSpell", 1f);
        SkillScript.fireSoundClip = Clip("FireSpell", 1f);
        SkillScript.rainSoundClip = Clip("RainSpell", 1f);
        SkillScript.rainSoundClip1 = Clip("RainFall", 2f);
        SkillScript.electricSoundClip = Clip("ElectricSpell", 1f);
        SkillScript.firingSoundClip = Clip("FiringSpell", 0.5f);
    }

    /// <summary>
    /// Creates one TextMeshPro label and stores it in the HeroController field named by field.
    /// </summary>
    static TextMeshProUGUI Stat(string name, GameObject parent, string field)
    {
        var t = UiTmp(name, parent);
        Serialized(HeroController, field, t);
        return t;
    }

    static void BuildHeroUi()
    {
        Canvas = UiCanvas("HeroCanvas").gameObject;
        HeroController.healthSlider = UiSlider("HealthSlider", Canvas, 0, 1000, 1000);
        HeroController.healthText = UiTmp("HealthText", Canvas);
        HeroController.expSlider = UiSlider("ExpSlider", Canvas, 0, 100, 0);
        HeroController.levelText = UiTmp("LevelText", Canvas);

        var stats = Panel("StatsPanel", Canvas);
        Stat("HealthStatText", stats, "healthTextPanel");
        Stat("AttackSpeedText", stats, "swordAttackSpeedText");
        Stat("IntelligenceText", stats, "intelligenceText");
        Stat("DefenceText", stats, "defansText");
        Stat("RockAbilityText", stats, "rockAbilityText");
        Stat("SpeedText", stats, "speedText");

        MagicPanel = Panel("MagicPanel", Canvas, false);
        SkillScript.magicPanel = MagicPanel;
        SkillScript.rockcooldownImage = UiImage("RockCooldown", MagicPanel, Pic("RockSpellIcon"));
        SkillScript.firecooldownImage = UiImage("FireCooldown", MagicPanel, Pic("FireSpellIcon"));
        SkillScript.raincooldownImage = UiImage("RainCooldown", MagicPanel, Pic("RainSpellIcon"));
        SkillScript.electriccooldownImage = UiImage("ElectricCooldown", MagicPanel, Pic("ElectricSpellIcon"));
        SkillScript.firingcooldownImage = UiImage("FiringCooldown", MagicPanel, Pic("FiringSpellIcon"));
        WorkerPanel = Panel("WorkerPanel", Canvas, false);
        SkillScript.workerPanel = WorkerPanel;

        // Level-up offer: two option buttons; LevelUpScript sets their listeners, label and icon.
        LevelUpPanel = Panel("LevelUpPanel", Canvas, false);
        Serialized(HeroLevelUp, "levelUpPanel", LevelUpPanel);
        // The two option buttons and their TextMeshPro labels are not stored in any field here.
        for (int i = 1; i <= 2; i++)
        {
            var option = UiButton("LevelUpOption" + i, LevelUpPanel);
            UiTmp("LevelUpOption" + i + "Text", option.gameObject);
        }

        // Ability buttons, shown once chosen. Only Kick and Crouch have a game method to call.
        var bar = Obj("AbilityBar", Canvas);
        Serialized(HeroLevelUp, "swordButton", UiButton("SwordButton", bar, "Sword"));
        Serialized(HeroLevelUp, "staffButton", UiButton("StaffButton", bar, "Staff"));
        ChestButton = UiButton("ChestButton", bar, "Chest");
        Serialized(HeroLevelUp, "chestButton", ChestButton);
        Serialized(HeroLevelUp, "olricButton", UiButton("OlricButton", bar, "Olric"));
        // The kick button calls Ch40Controller.EnableKickAbility, while the crouch button calls
        // ThirdPersonController.EnableCrouchAbility on HeroMover.
        Serialized(HeroLevelUp, "kickButton", UiButton("KickButton", bar, "Kick", HeroController, "EnableKickAbility"));
        Serialized(HeroLevelUp, "crouchButton", UiButton("CrouchButton", bar, "Crouch", HeroMover, "EnableCrouchAbility"));

        // Death screen: Ch40Controller.DieChar shows it and wires the restart button.
        RespawnCanvas = UiCanvas("RespawnCanvas").gameObject;
        UiText("RespawnText", RespawnCanvas, "You died");
        HeroController.respawnCanvas = RespawnCanvas;
        HeroController.restartButton = UiButton("RestartButton", RespawnCanvas, "Restart");
        // Built active and switched off only after its children and the controller fields are set.
        RespawnCanvas.SetActive(false);
    }

    static void BuildAstronot()
    {
        // Placed at x = 12 with walk and run clips; its behaviour comes entirely from
        // AstronotController.
        Astronot = Obj("Astronot", null, new Vector3(12, 0, 0));
        var c = Controller("Astronot");
        Anim(c, "AstronotWalk", 1f, "isWalking", true);
        Anim(c, "AstronotRun", 0.8f, "isRun", true);
        AnimatorOn(Astronot, c);
        Astronot.AddComponent<AstronotController>();
    }

    /// <summary>North of the hero, out of its 15 m reach until the hero walks W for about 3 s; then it chases,
    /// bites (AttackSpider on its attack clip) and can be hit by the sword.</summary>
    static void BuildDarkSpider()
    {
        DarkSpiderObject = Obj("DarkSpider", null, new Vector3(0, 0.5f, 20));
        DarkSpiderObject.tag = "Spider";
        Box(DarkSpiderObject, new Vector3(1.2f, 0.8f, 1.2f));
        var body = DarkSpiderObject.AddComponent<Rigidbody>();
        // Without gravity, the rigidbody keeps the spider at height 0.5 instead of dropping it.
        body.useGravity = false;
        var c = Controller("DarkSpider", "Attack Layer");
        Anim(c, "DarkSpiderWalk", 1f, "isWalking", true);
        Anim(c, "DarkSpiderAttack", 1f, "isAttacking", true, (0.5f, "AttackSpider")).layer = 1;
        Anim(c, "DarkSpiderDie", 1f, "isDeadSpider");
        AnimatorOn(DarkSpiderObject, c);
        var spider = DarkSpiderObject.AddComponent<DarkSpider>();
        // The spider tracks the hero's transform, so BuildHero must have run first.
        spider.player = Hero.transform;
        spider.detectionDistance = 15f;
        spider.impactEffect = EffectPrefab("SpiderImpactEffect", 0.5f, 0.5f);
    }

    static void BuildEffects()
    {
        var manager = Obj<EffectManager>("EffectManager");
        manager.player = Hero.transform;
        Effects = Obj<EffectPool>("EffectPool");
        // The full name is used because this file has no using directive for
        // System.Collections.Generic.
        Effects.pools = new System.Collections.Generic.List<EffectPool.Pool>();
        // Pool keys must match the strings the game scripts use to ask EffectPool for an effect.
        // Each key gets three pooled copies of its prefab.
        foreach (var key in new[] { "SwordHit", "SpiderHit", "EnemyHit" })
        {
            var prefab = EffectPrefab(key + "Effect", 0.5f, 0.5f);
            prefab.AddComponent<PooledEffect>();
            Effects.pools.Add(new EffectPool.Pool { key = key, prefab = prefab, size = 3 });
        }
    }
}
