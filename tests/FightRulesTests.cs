/*
 * Checks the fight rules one at a time on bare fighters made by FightKit: basic damage, healing,
 * mana, thorns, dodge and stun, each spell, and the Timeline that orders turns. Most tests call a
 * single Fighter, SpellBase or Timeline method directly and compare the resulting health, poison,
 * stun, mana or score with numbers worked out by hand. Random.InitState fixes the generator where
 * a rule rolls a chance, so such tests give the same result on every run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

/// <summary>Bare fighters for the rule tests: one card at level 1, no items, no synergy.</summary>
public static class FightKit
{
    public static Fighter Make(int health = 1000, int damage = 50, int magic = 100, int defense = 0, int shield = 0,
        SpellBase spell = null, float atkSpeed = 1f, Fighter.FightPosition pos = Fighter.FightPosition.LEFT_TOP)
    {
        // Every stat array holds the same value three times, so the card's level cannot change the
        // numbers.
        CardData data = ScriptableObject.CreateInstance<CardData>();
        data.health = new[] { health, health, health };
        data.damage = new[] { damage, damage, damage };
        data.magic = new[] { magic, magic, magic };
        data.defense = new[] { defense, defense, defense };
        data.shield = new[] { shield, shield, shield };
        data.spell = spell;
        data.atkSpeed = atkSpeed;
        // AddComponent is used because the stub only attaches components to a GameObject this way.
        Fighter fighter = new GameObject("f").AddComponent<Fighter>();
        fighter.fightPosition = pos;
        // No items and an empty Boost, so every bonus a test needs is set on fighter.boost
        // afterwards.
        fighter.SetCard(new Card(1, data), new List<Item>(), new Boost(), false, false);
        return fighter;
    }

    public static SpellBase Spell(Type type)
    {
        // Passing true to Activator.CreateInstance also allows a non-public parameterless
        // constructor.
        return (SpellBase)Activator.CreateInstance(type, true);
    }
}

public class FightRulesTests
{
    // Fighter

    [Theory]
    [InlineData(100, 30, 0, false, 70)]
    [InlineData(100, 90, 0, false, 20)]     // defense capped at 80
    [InlineData(100, 90, 25, false, 40)]    // cap before pierce: 80 * 75% = 60
    [InlineData(24, 80, 0, false, 5)]       // 4 raised to the floor of 5
    [InlineData(50, 0, 0, true, 100)]       // crit doubles
    public void BasicDamageUsesCappedDefenseAndFloor(int damage, int defense, int pierce, bool crit, int expected)
    {
        // The first row works out as 100 damage × (100 − 30)% = 70.
        Fighter attacker = FightKit.Make(damage: damage);
        attacker.boost.armorPierce = pierce;
        Fighter defender = FightKit.Make(defense: defense);

        Assert.Equal(expected, attacker.CalculateDamage(defender, crit));
    }

    [Theory]
    [InlineData(false, 30, 50, 80)]
    [InlineData(false, 80, 50, 100)]        // never above max
    [InlineData(true, 9, 50, 54)]           // 3.6 rounds to 4
    public void HealingKeepsFortyPercentUnderHealReduction(bool reduced, int heal, int health, int expected)
    {
        // Maximum health is 100, so the rows show healing both below the cap and clipped at it.
        Fighter fighter = FightKit.Make(health: 100);
        fighter.health = health;
        fighter.healReduction = reduced;

        fighter.HealDamage(heal, false);

        Assert.Equal(expected, fighter.health);
    }

    [Fact]
    public void CastingKeepsManaAboveMaximum()
    {
        Fighter caster = FightKit.Make(spell: FightKit.Spell(typeof(SpellTrue)));
        Fighter target = FightKit.Make();
        // The caster's allies and enemies lists are filled here so the spell has a target to hit.
        caster.allies.Add(caster);
        caster.enemies.Add(target);
        caster.mana = 130;

        Assert.True(caster.CanUseMagic());
        caster.UseMagic(false);

        // The cast costs 100 of the 130 mana and keeps the 30 left over, which is not enough for
        // another cast.
        Assert.Equal(30, caster.mana);
        Assert.False(caster.CanUseMagic());
        // SpellTrue deals the caster's full 100 magic.
        Assert.Equal(900, target.health);
    }

    [Theory]
    [InlineData(1000, 990)]
    [InlineData(50, 1000)]                  // killed exactly: no thorns
    public void ThornsHitBackOnlyWhileDefenderLives(int defenderHealth, int attackerHealth)
    {
        // Fixes the generator so any chance roll during the attack comes out the same on every
        // run.
        Random.InitState(1);
        Fighter attacker = FightKit.Make(damage: 50);
        Fighter defender = FightKit.Make(health: defenderHealth);
        defender.boost.thorns = 10;

        attacker.BasicAttack(defender, false);

        Assert.Equal(defenderHealth - 50, defender.health);
        // Thorns of 10 cost the attacker 10 health while the defender survives; when the 50 damage
        // kills a 50-health defender, the attacker keeps all 1000.
        Assert.Equal(attackerHealth, attacker.health);
    }

    [Theory]
    [InlineData(100, 100, 0, 0)]
    [InlineData(0, 100, 50, 1)]
    [InlineData(0, 0, 50, 0)]
    public void DodgePreventsHitAndStun(int dodge, int stun, int loss, int stunned)
    {
        Random.InitState(1);
        Fighter attacker = FightKit.Make(damage: 50);
        attacker.boost.stun = stun;
        Fighter defender = FightKit.Make();
        defender.boost.dodge = dodge;

        attacker.BasicAttack(defender, false);

        // A dodge of 100 stops both the 50 damage and the stun; a stun chance of 100 without dodge
        // stuns once.
        Assert.Equal(1000 - loss, defender.health);
        Assert.Equal(stunned, defender.stun);
    }

    // Spells

    [Theory]
    [InlineData(typeof(SpellSingle), 100, 25, 0, 75, 0, 0, false)]
    [InlineData(typeof(SpellSingle), 100, 90, 50, 60, 0, 0, false)]  // shield 80 cap, then pierce 50
    [InlineData(typeof(SpellSingle), 4, 0, 0, 5, 0, 0, false)]
    [InlineData(typeof(SpellDebuff), 3, 50, 0, 5, 0, 0, false)]
    [InlineData(typeof(SpellStun), 100, 25, 20, 80, 0, 1, false)]
    [InlineData(typeof(SpellTrue), 100, 80, 0, 100, 0, 0, false)]
    [InlineData(typeof(SpellTrue), 2, 0, 0, 5, 0, 0, false)]
    [InlineData(typeof(SpellPoison), 100, 25, 0, 0, 75, 0, false)]
    [InlineData(typeof(SpellBleed), 100, 90, 50, 60, 0, 0, true)]
    [InlineData(typeof(SpellBleed), 4, 50, 0, 5, 0, 0, true)]
    public void DamageSpellsScaleByTargetShield(Type type, int magic, int shield, int pierce,
        int loss, int poison, int stun, bool bleeding)
    {
        Fighter caster = FightKit.Make(magic: magic);
        caster.boost.shieldPierce = pierce;
        Fighter target = FightKit.Make(shield: shield);
        // Cleared so the poison column counts only what the spell itself adds.
        target.poison = 0;

        // A null last argument means the spell really acts on the fighters;
        // TestScoringCountsWithoutHarm passes a Player instead.
        FightKit.Spell(type).UseSpell(new List<Fighter> { caster }, new List<Fighter> { target }, false, null);

        // Sample rows: 100 magic against a 25 shield costs 75 health, SpellStun with a 25 shield
        // and 20 pierce costs 100 × (100 − 20)% = 80, and SpellPoison adds its 75 as poison
        // instead of taking health.
        Assert.Equal(1000 - loss, target.health);
        Assert.Equal(poison, target.poison);
        Assert.Equal(stun, target.stun);
        Assert.Equal(bleeding, target.healReduction);
    }

    [Theory]
    [InlineData(typeof(SpellMulti), false)]
    [InlineData(typeof(SpellBleed), true)]
    public void AreaSpellsScaleByEachEnemyShield(Type type, bool bleeding)
    {
        Fighter caster = FightKit.Make(magic: 100);
        Fighter first = FightKit.Make(shield: 20);
        Fighter second = FightKit.Make(shield: 50);

        FightKit.Spell(type).UseSpell(new List<Fighter> { caster }, new List<Fighter> { first, second }, false, null);

        // 100 magic through shields of 20 and 50 costs 80 and 50 health; the caster is not hit.
        Assert.Equal(new[] { 920, 950 }, new[] { first.health, second.health });
        Assert.Equal(bleeding, first.healReduction && second.healReduction);
        Assert.Equal(1000, caster.health);
    }

    [Theory]
    [InlineData(typeof(SpellSingle))]
    [InlineData(typeof(SpellMulti))]
    [InlineData(typeof(SpellPoison))]
    [InlineData(typeof(SpellBleed))]
    [InlineData(typeof(SpellDebuff))]
    [InlineData(typeof(SpellStun))]
    [InlineData(typeof(SpellTrue))]
    public void SpellShieldBlocksOneSpell(Type type)
    {
        Fighter caster = FightKit.Make(magic: 100);
        Fighter target = FightKit.Make();
        target.boost.spellShield = true;
        SpellBase spell = FightKit.Spell(type);
        List<Fighter> allies = new List<Fighter> { caster };
        List<Fighter> enemies = new List<Fighter> { target };

        // The first cast is absorbed in full and uses up the shield.
        spell.UseSpell(allies, enemies, false, null);

        Assert.False(target.boost.spellShield);
        Assert.Equal(1000, target.health);
        Assert.Equal(0, target.poison);
        Assert.Equal(0, target.stun);
        Assert.False(target.healReduction);

        spell.UseSpell(allies, enemies, false, null);

        // The second cast gets through: damage spells take 100 health and the poison spell adds
        // 100 poison, so their sum is 100 for every type.
        Assert.Equal(100, 1000 - target.health + target.poison);
    }

    [Fact]
    public void HealRestoresEveryAllyByBoostedMagic()
    {
        Fighter caster = FightKit.Make(magic: 80);
        caster.boost.magic = 25;
        Fighter hurt = FightKit.Make();
        Fighter bleeding = FightKit.Make();
        Fighter enemy = FightKit.Make();
        // All four start at 500, then hurt is set to 950 to test the cap.
        caster.health = hurt.health = bleeding.health = enemy.health = 500;
        hurt.health = 950;
        bleeding.healReduction = true;

        FightKit.Spell(typeof(SpellHeal)).UseSpell(new List<Fighter> { caster, hurt, bleeding },
            new List<Fighter> { enemy }, false, null);

        // Magic 80 with a 25% boost heals 100: the caster goes from 500 to 600, hurt is capped at
        // 1000, bleeding gets 40% of 100 to reach 540, and the enemy is untouched.
        Assert.Equal(new[] { 600, 1000, 540, 500 }, new[] { caster.health, hurt.health, bleeding.health, enemy.health });
    }

    [Fact]
    public void VigorHealsCasterAndPowersUp()
    {
        SpellVigor vigor = ScriptableObject.CreateInstance<SpellVigor>();
        vigor.powerUp = new Boost { damage = 10, atkSpeed = 20 };
        Fighter caster = FightKit.Make(magic: 100);
        Fighter ally = FightKit.Make();
        caster.health = ally.health = 500;
        caster.mana = 130;

        vigor.UseSpell(new List<Fighter> { caster, ally }, new List<Fighter>(), false, null);

        // Vigor heals only the caster, by its 100 magic, and empties all 130 mana, unlike the cast
        // through UseMagic, which keeps the excess.
        Assert.Equal(new[] { 600, 500, 0 }, new[] { caster.health, ally.health, caster.mana });
        Assert.True(caster.poweredUp);
        // 50 base damage plus the power-up's 10.
        Assert.Equal(60, caster.GetDamage(false));
        Assert.Equal(20, caster.boost.atkSpeed);
    }

    [Theory]
    [InlineData(typeof(SpellSingle), 80)]
    [InlineData(typeof(SpellDebuff), 80)]
    [InlineData(typeof(SpellStun), 80)]
    [InlineData(typeof(SpellTrue), 100)]
    [InlineData(typeof(SpellPoison), 480)]   // 80 * 6
    [InlineData(typeof(SpellHeal), 180)]     // 100 * 1.8
    [InlineData(typeof(SpellMulti), 378)]    // 80 * 1.8 + (80 + 50) * 1.8
    [InlineData(typeof(SpellBleed), 420)]    // 80 * 2 + (80 + 50) * 2
    public void TestScoringCountsWithoutHarm(Type type, int score)
    {
        Player tester = new Player(9, "tester");
        Fighter caster = FightKit.Make(magic: 100);
        Fighter ally = FightKit.Make();
        Fighter first = FightKit.Make(shield: 20);
        Fighter second = FightKit.Make(shield: 50);
        caster.health = ally.health = 500;

        // Passing tester adds to tester.testScore and leaves every fighter unchanged. The 80 of
        // single-target spells matches 100 magic against the first enemy's 20 shield.
        FightKit.Spell(type).UseSpell(new List<Fighter> { caster, ally }, new List<Fighter> { first, second }, false, tester);

        Assert.Equal(score, tester.testScore);
        Assert.Equal(new[] { 500, 500, 1000, 1000 }, new[] { caster.health, ally.health, first.health, second.health });
        Assert.Equal(0, first.poison + second.poison);
        Assert.False(first.healReduction || second.healReduction);
    }

    // Timeline

    static Timeline Line(params Fighter[] fighters)
    {
        Timeline timeline = new GameObject("t").AddComponent<Timeline>();
        // Starting initiatives by seat; the fighter's index is cast to its FightPosition.
        float[] starts = { 0.2f, 0.5f, 0.3f, 0.4f };
        for (int i = 0; i < fighters.Length; i++)
        {
            fighters[i].fightPosition = (Fighter.FightPosition)i;
            timeline.AddFighter(fighters[i], starts[i]);
        }
        return timeline;
    }

    [Theory]
    [InlineData(0, 1f / 3f, 2)]
    [InlineData(100, 0f, 0)]
    public void NextFighterIsLowestInitiativeThenWaitsItsDelay(int doubleAtk, float delay, int following)
    {
        Random.InitState(1);
        Fighter[] f = { FightKit.Make(atkSpeed: 2f), FightKit.Make(), FightKit.Make() };
        f[0].boost.atkSpeed = 50;
        f[0].boost.doubleAtk = doubleAtk;
        Timeline timeline = Line(f);

        // f[0] has the lowest start, 0.2, so it goes first and the others are lowered by that: 0.5
        // becomes 0.3 and 0.3 becomes 0.1.
        Assert.Same(f[0], timeline.NextFighter());
        // Attack speed 2 with a 50% boost gives 3 attacks a second, so a delay of 1/3; a doubleAtk
        // of 100 makes the delay 0 and brings f[0] straight back, ahead of f[2] at 0.1.
        Assert.Equal(delay, f[0].initiative, 4);
        Assert.Equal(0.3f, f[1].initiative, 4);
        Assert.Equal(0.1f, f[2].initiative, 4);
        Assert.Same(f[following], timeline.NextFighter());
    }

    [Fact]
    public void DeadFighterIsDroppedWhenItComesUp()
    {
        Fighter[] f = { FightKit.Make(), FightKit.Make(), FightKit.Make() };
        f[0].health = 0;
        Timeline timeline = Line(f);

        // The dead f[0] has the lowest initiative, 0.2, so it comes up first, is removed, and f[2]
        // at 0.3 is returned.
        Assert.Same(f[2], timeline.NextFighter());
        Assert.DoesNotContain(f[0], timeline.fighters);
        Assert.Equal(2, timeline.fighters.Count);
    }

    [Theory]
    [InlineData(1, 0, 0, 0, true, false)]
    [InlineData(0, 1, 0, 0, true, false)]
    [InlineData(0, 0, 1, 0, false, true)]
    [InlineData(0, 0, 0, 1, false, true)]
    [InlineData(0, 1, 1, 0, false, false)]
    [InlineData(1, 0, 0, 1, false, false)]
    public void SideWinsWhenNoEnemyLives(int leftTop, int leftBot, int rightTop, int rightBot, bool left, bool right)
    {
        int[] health = { leftTop, leftBot, rightTop, rightBot };
        Fighter[] f = new Fighter[4];
        for (int i = 0; i < 4; i++)
        {
            f[i] = FightKit.Make();
            f[i].health = health[i];
        }
        Timeline timeline = Line(f);

        // A side wins only when both enemy seats are at zero health; one survivor on each side
        // means neither has won.
        Assert.Equal(left, timeline.HasLeftWon());
        Assert.Equal(right, timeline.HasRightWon());
    }
}
