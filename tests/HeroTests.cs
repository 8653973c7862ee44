/*
 * Covers the hero: movement, weapons, bites and defence, death and respawn, experience and the
 * ability choices at each level-up. It sends commands to the host and reads Ch40Controller and
 * LevelUpScript on the Hero object. Choose levels the hero one level per GainExperience call and
 * clicks whichever button offers a wanted ability. It reads each "chosen" field by reflection, so
 * it depends on those public field names. MeetSpider walks north until the first dark-spider bite
 * is logged, and tests use that moment as the start of combat. Start has every test begin half a
 * second into the scene.
 */
using System.Linq;
using StarterAssets;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Jobs 3-7: the hero in the GoatScene, driven through the host's commands.</summary>
public class HeroTests
{
    /// <summary>
    /// Looked up again on each access, so a test always reads the current component.
    /// </summary>
    static Ch40Controller Hero => TestHost.Get<Ch40Controller>("Hero");
    static LevelUpScript LevelUp => TestHost.Get<LevelUpScript>("Hero");

    static Host Start()
    {
        var host = TestHost.Start("GoatScene");
        host.Run("wait 0.5");
        return host;
    }

    static readonly string[] Abilities = { "Sword", "Staff", "Chest", "Olric", "Kick", "Crouch" };

    /// <summary>
    /// GetField with only a name finds public instance fields. A name with no such field gives
    /// null, and GetValue on it throws.
    /// </summary>
    static bool Chosen(string ability) => (bool)typeof(LevelUpScript).GetField("chosen" + ability).GetValue(LevelUp);

    /// <summary>Levels up (one level a call) until each ability is chosen: takes a wanted one when offered, else option 1.</summary>
    static void Choose(Host host, params string[] abilities)
    {
        // Tries at most six level-ups. Each call of 1000 XP raises exactly one level, as
        // LevelThresholdArithmeticAndMaxLevel shows.
        for (int i = 0; i < 6 && !abilities.All(Chosen); i++)
        {
            host.Run("send Hero GainExperience 1000");
            string pick = "LevelUpOption1";
            foreach (var option in new[] { "LevelUpOption1", "LevelUpOption2" })
            {
                string offered = TestHost.Get<TMP_Text>(option + "Text").text;
                // A later button overwrites an earlier match, so when both buttons offer wanted
                // abilities, option 2 is picked.
                if (abilities.Contains(offered) && !Chosen(offered)) pick = option;
            }
            host.Run("ui " + pick);
        }
        Assert.True(abilities.All(Chosen), string.Join(", ", abilities) + " never all offered");
    }

    /// <summary>Walks north until the dark spider (20 m away, 15 m reach) has come to the hero and bitten once.</summary>
    static void MeetSpider(Host host)
    {
        host.Hold("W", 3);
        // Waits up to 5 s more, in half-second steps, for the bite line.
        for (int i = 0; i < 10 && !host.Lines.Any(l => l.Contains("YOU TAKE DAMAGE")); i++) host.Run("wait 0.5");
    }

    [Fact]
    public void Job3_WalkSprintJumpAndAstronot()
    {
        var host = Start();
        var hero = Engine.Find("Hero").transform;
        var mover = hero.GetComponent<ThirdPersonController>();
        var astronot = Engine.Find("Astronot").transform;
        var astroAnim = astronot.GetComponent<Animator>();

        host.Run("press Space");
        host.Run("wait 0.1");
        Assert.False(mover.IsGrounded());
        // A tenth of a second after Space, the hero is airborne and more than 0.3 m up; 1.5 s
        // later it is back on the ground at y 0.
        Assert.True(hero.position.y > 0.3f);
        host.Run("wait 1.5");
        Assert.True(mover.IsGrounded());
        Assert.Equal(0f, hero.position.y, 2);

        host.Run("hold W");
        host.Run("wait 1");
        Assert.True(astroAnim.GetBool("isWalking"));
        Assert.False(astroAnim.GetBool("isRun"));
        host.Run("release W");
        float walked = hero.position.z;
        // W also moves the Astronot test character, which ends up ahead of the hero in z.
        Assert.InRange(walked, 1.8f, 2.4f); // 2 m/s
        Assert.InRange(astronot.position.z, 2.8f, 3.4f);
        Assert.False(astroAnim.GetBool("isWalking"));

        host.Hold("LeftShift W", 0.5f);
        // Sprinting at 5.3 m/s covers about 2.65 m in 0.5 s.
        Assert.InRange(hero.position.z - walked, 2.5f, 3f); // 5.3 m/s

        // The test character walks on world axes whatever its rotation; F only switches the animation to run.
        astronot.rotation = Quaternion.Euler(0, 90, 0);
        float x = astronot.position.x, z = astronot.position.z;
        host.Run("hold D");
        host.Run("hold F");
        host.Run("wait 0.5");
        Assert.True(astroAnim.GetBool("isRun"));
        host.Run("release F");
        host.Run("release D");
        Assert.InRange(astronot.position.x - x, 1.4f, 1.8f);
        // Turned 90 degrees, D still moves the character along world +x, by 1.4 to 1.8 m in 0.5 s,
        // and its z does not change.
        Assert.Equal(z, astronot.position.z, 3);
    }

    [Fact]
    public void Job4_WeaponsAndSwordSwingHitsTheDarkSpider()
    {
        var host = Start();
        var sword = Engine.Find("SwordHolder");
        var anim = TestHost.Get<Animator>("Hero");

        host.Run("press 3"); // not chosen yet: nothing changes
        Assert.False(sword.activeSelf);
        Assert.True(anim.GetBool("HandEmpty"));

        Choose(host, "Sword");
        host.Run("press 3");
        Assert.True(sword.activeSelf);
        Assert.True(anim.GetBool("HoldingSword"));
        // Equipping the sword gives its animator layer full weight and the empty-hand layer none;
        // Alpha1 reverses this.
        Assert.Equal(1f, anim.GetLayerWeight(anim.GetLayerIndex("Sword Layer")));
        Assert.Equal(0f, anim.GetLayerWeight(anim.GetLayerIndex("HandEmpty Layer")));

        MeetSpider(host);
        host.Run("hold Mouse0");
        Assert.True(Hero.isPerformingSwordAttack);
        Assert.True(anim.GetBool("isSwordAttack"));
        // A held swing hits the spider that came to the hero and plays the swing sound within a
        // second.
        host.Expect("wait 1", "Sword hit a dark spider", "[Sound] SwordSwing");
        Assert.Contains(Engine.LiveObjects(), g => g.name == "SpiderHitEffect(Clone)" && g.activeSelf);

        host.Run("ui SwordButton"); // a click over UI cancels the attack
        Assert.False(Hero.isPerformingSwordAttack);
        Assert.False(anim.GetBool("isSwordAttack"));

        host.Run("press 1");
        Assert.False(sword.activeSelf);
        Assert.Equal(1f, anim.GetLayerWeight(anim.GetLayerIndex("HandEmpty Layer")));
    }

    [Fact]
    public void Job5_SpiderBiteMinusDefenceDeathAndRestart()
    {
        var host = Start();
        MeetSpider(host);
        float before = Hero.currentHealth;
        // Polls in 0.2 s steps for up to 2 s until the next bite changes the health.
        for (int i = 0; i < 10 && Hero.currentHealth == before; i++) host.Run("wait 0.2");
        Assert.Equal(13f, before - Hero.currentHealth); // 20 - 7

        // Raises health to exactly 10, so the next 13-point bite kills. The invariant format keeps
        // "." as the decimal mark in any locale.
        host.Run("send Hero IncreaseHealth " + (10f - Hero.currentHealth).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        for (int i = 0; i < 10 && !Hero.playerDead; i++) host.Run("wait 0.5");
        Assert.True(Hero.playerDead);
        // Log lines carry a "[Log] " prefix, which is stripped before the death message is
        // matched.
        Assert.Contains("Ch40 Died!", host.Lines.Select(l => l.Replace("[Log] ", "")));
        Assert.Contains(host.Lines, l => l.StartsWith("[Sound] Death"));
        Assert.True(Engine.Find("RespawnCanvas").activeSelf);
        Assert.True(TestHost.Get<Animator>("Hero").GetBool("Die"));

        host.Expect("ui RestartButton", "Ch40 Respawned!");
        Assert.False(Hero.playerDead);
        Assert.Equal(333f, Hero.currentHealth);
        // Restart gives 333 health and puts the hero at (-5, 0, -5).
        Assert.Equal(new Vector3(-5, 0, -5), Hero.transform.position);
        Assert.False(Engine.Find("RespawnCanvas").activeSelf);
    }

    [Fact]
    public void DefenceBlocksSmallHitsAndDeathOnlyOnTheGround()
    {
        var host = Start();
        float start = Hero.currentHealth;
        host.Run("send Hero TakeDamageCharacter 7.0"); // at or below defence: no damage
        host.Run("send Hero TakeDamageCharacter 5.0");
        Assert.Equal(start, Hero.currentHealth);

        host.Run("press Space");
        host.Run("send Hero TakeDamageCharacter 5000.0");
        Assert.Equal(0f, Hero.currentHealth);
        // In the air, health can reach 0 without the hero dying.
        Assert.False(Hero.playerDead); // in the air
        host.Run("wait 1.5");
        // After landing, a hit below the defence value, which does no damage, still triggers the
        // death check at 0 health.
        host.Expect("send Hero TakeDamageCharacter 5.0", "Ch40 Died!");
        Assert.True(Hero.playerDead);
    }

    [Fact]
    public void Job6_ExperienceLevelsUp()
    {
        var host = Start();
        float maxHealth = Hero.maxHealth;
        host.Run("send Hero GainExperience 60");
        Assert.Equal(0, Hero.currentLevel);
        // 60 XP does not reach the first threshold, and the slider shows the raw amount.
        Assert.Equal(60f, TestHost.Get<UnityEngine.UI.Slider>("ExpSlider").value);

        host.Expect("send Hero GainExperience 60", "Seviye 1 oldu!", "[Sound] LevelUp");
        Assert.Equal(1, Hero.currentLevel);
        Assert.Equal(20, Hero.currentExp);
        // 60 + 60 = 120 against a first threshold of 100 leaves 20 over. The next level then needs
        // 150, and maximum health rises by 500.
        Assert.Equal(150, Hero.expToNextLevel);
        Assert.Equal(maxHealth + 500f, Hero.maxHealth);
        Assert.True(Engine.Find("LevelUpPanel").activeSelf);
        Assert.NotNull(Engine.Find("LevelUpEffect(Clone)"));
        Assert.Equal("Level :1", TestHost.Get<TMP_Text>("LevelText").text);
        var exp = TestHost.Get<UnityEngine.UI.Slider>("ExpSlider");
        Assert.Equal(150f, exp.maxValue);
        Assert.Equal(20f, exp.value);

        // A mushroom gives 100 XP (a dark spider's 10: Job15).
        host.Run("send Hero UseMushroomItem Mushroom");
        // 20 + 100 = 120.
        Assert.Equal(120, Hero.currentExp);

        // The sword gains 5 at a level-up, even while it is put away.
        Choose(host, "Sword");
        host.Run("press 3");
        host.Run("press 1");
        // Put away, the sword is inactive in the hierarchy, yet its baseDamage still rises by 5 at
        // the next level-up.
        Assert.False(Engine.Find("SwordHolder").activeInHierarchy);
        var sword = TestHost.Get<Sword>("Sword");
        int damage = sword.baseDamage, level = Hero.currentLevel;
        host.Run("send Hero GainExperience 1000");
        Assert.Equal(level + 1, Hero.currentLevel);
        Assert.Equal(damage + 5, sword.baseDamage);
    }

    [Fact]
    public void LevelThresholdArithmeticAndMaxLevel()
    {
        var host = Start();
        host.Run("send Hero GainExperience 1000"); // one level a call, the rest waits
        // 1000 XP at level 0: 100 goes to the level-up, 900 is kept, and the next threshold is
        // 150.
        Assert.Equal((1, 900, 150), (Hero.currentLevel, Hero.currentExp, Hero.expToNextLevel));

        // Set straight to the maximum level, so no further level-up can happen.
        Hero.currentLevel = Hero.maxLevel;
        host.Expect("send Hero GainExperience 1000", "Maksimum seviyeye");
        Assert.Equal(Hero.maxLevel, Hero.currentLevel);
    }

    [Fact]
    public void Job7_AbilityChoiceKickAndCrouch()
    {
        var host = Start();
        host.Run("ui LevelUpOption1"); // panel closed: ignored
        Assert.DoesNotContain(host.Lines, l => l.Contains("selected!"));

        host.Run("send Hero GainExperience 100");
        string a = TestHost.Get<TMP_Text>("LevelUpOption1Text").text, b = TestHost.Get<TMP_Text>("LevelUpOption2Text").text;
        Assert.NotEqual(a, b);
        Assert.Contains(a, Abilities);
        host.Expect("ui LevelUpOption1", a + " selected!", "[Sound] " + a + "Chosen");
        Assert.False(Engine.Find("LevelUpPanel").activeSelf);
        Assert.True(Engine.Find(a + "Button").activeSelf);
        // The choice is also stored in PlayerPrefs under "chosen" plus the ability's name, with
        // the value 1.
        Assert.Equal(1, PlayerPrefs.GetInt("chosen" + a));
        Assert.True(Chosen(a));

        // The last ability left is offered alone on the first button (which held `a` before).
        string last = a == "Crouch" ? "Kick" : "Crouch";
        foreach (var x in Abilities)
            if (x != last && !Chosen(x)) host.Run("send Hero OnOptionSelected \"" + x + "\"");
        host.Run("send Hero GainExperience 1000");
        Assert.Equal(last, TestHost.Get<TMP_Text>("LevelUpOption1Text").text);
        // With one ability left, the second button is hidden.
        Assert.False(Engine.Find("LevelUpOption2").activeSelf);
        host.Expect("ui LevelUpOption1", last + " selected!");
        Assert.True(Chosen(last));
        Assert.True(Hero.CanKick);
        host.Run("hold LeftControl");
        host.Run("wait 0.5");
        // Holding LeftControl crouches the hero and shows the crouch effect.
        Assert.True(Hero.isCrouching);
        Assert.True(Engine.Find("CrouchEffect(Clone)").activeSelf);
        host.Run("release LeftControl");
        host.Run("wait 4");
        Assert.False(Hero.isCrouching);
        // Four seconds after release, the hero is out of the crouch and the effect is off.
        Assert.False(Engine.Find("CrouchEffect(Clone)").activeSelf);
    }
}
