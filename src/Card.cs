/*
 * A card in play: its data and star level, plus a copy count and a duplicate flag that the AI
 * fills in. IsSame treats two cards as equal when both data and level match. SellValue prices the
 * card by level. The two boost methods turn a Boost into a multiplier and a flat bonus, which
 * AIController combines as base × multiplier + flat.
 */
using System;
using UnityEngine; 

[Serializable]
public class Card : IShuffleable
{
    public int level;
    public CardData data;
    public int availableCount;
    public bool isDuplicate;

    public Card(int level, CardData data)
    {
        this.level = level;
        this.data = data;
    }

    /// <summary>
    /// other is cast to Card, so passing any other IShuffleable throws InvalidCastException.
    /// </summary>
    public bool IsSame(IShuffleable other)
    {
        Card c = (Card)other;
        return data == c.data && level == c.level;
    }

    /// <summary>
    /// Level 1 sells for the cost, level 2 for twice it and level 3 for six times it, so cost 3 at
    /// level 3 gives 18; any other level gives 0.
    /// </summary>
    public int SellValue()
    {
        switch(level)
        {
            case 1:
                return data.cost;
            case 2:
                return data.cost * 2;
            case 3:
                return data.cost * 6;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Starts from globalMultiplier and multiplies in one factor for each stat group the boost
    /// raises; level starts at 1, so level-1 indexes the stat arrays.
    /// </summary>
    public float GetBoostScoreMultiplier(Boost boost)
    {
        float multiplier = boost.globalMultiplier;

        if(boost.health > 0 || boost.spellShield || boost.healthRegeneration > 0 || boost.healthPercent > 0)
        {
            // With base health 500, boost health 100 and a spell shield, the bonus is 100 + 250 =
            // 350, and the factor is 1 + 350/500 = 1.7.
            float health = boost.health + (boost.spellShield ? 250 : 0) + (boost.healthRegeneration * 8) + ((data.health[level-1] * boost.healthPercent) / 100f);
            multiplier *= 1f + (health / data.health[level-1]);
        }

        if(boost.damage > 0 || boost.armorPierce > 0 || boost.thorns > 0)
        {
            // Damage and thorns count relative to base damage, and armor pierce adds 1 per 650;
            // boost damage 20 on base 40 gives 1.5.
            multiplier *= 1f + ((boost.damage + boost.thorns) / (float)data.damage[level-1] + boost.armorPierce / 650.0f);
        }

        if(boost.magic > 0 || boost.manaGeneration > 0)
        {
            // Each 20 mana generation adds 1 to the factor, pro rata: 10 adds 0.5.
            float manaRegenBonus = 1f + (boost.manaGeneration / 20f);
            multiplier *= ((1f + (boost.magic / 100f))* manaRegenBonus) + (boost.shieldPierce / 650.0f);
        }

        if(boost.atkSpeed > 0)
        {
            multiplier *= 1f + (boost.atkSpeed / 100f);
        }

        if(boost.crit > 0)
        {
            multiplier *= 1f + (boost.crit / 120f);
        }

        if(boost.doubleAtk > 0)
        {
            // Grows as p(1+p): a doubleAtk of 50 gives 1 + 0.5 × 1.5 = 1.75.
            multiplier *= 1f + (boost.doubleAtk / 100f * (1f + (boost.doubleAtk / 100f)));
        }

        if(boost.splash > 0)
        {
            multiplier *= 1f + (boost.splash / 125f);
        }

        if(boost.stun > 0)
        {
            multiplier *= 1f + ((boost.stun / 100f) * (1f + (boost.stun / 100f)));
        }

        if(boost.dodge > 0)
        {
            multiplier *= 1f + (boost.dodge / 120f);
        }

        if(boost.manaBurnChance > 0)
        {
            multiplier *= 1f + ((boost.manaBurnChance * boost.manaBurnAmount) / 2500f);
        }

        if(boost.defense > 0)
        {
            // Ratio of damage taken before and after the boost. Example: 60 over 40 gives 1.5.
            multiplier *= (float)Mathf.Max(20, 100 - data.defense[level-1]) / Mathf.Max(20, 100 - data.defense[level-1] - boost.defense);
        }

        if(boost.shield > 0)
        {
            // Same form as defense: with base shield 70 and boost 30, 30 over max(20, 0) gives
            // 1.5.
            multiplier *= (float)Mathf.Max(20, 100 - data.shield[level-1]) / Mathf.Max(20, 100 - data.shield[level-1] - boost.shield);
        }
        
        return multiplier;
    }

    /// <summary>
    /// Mana adds score in proportion to the card's magic. Cards flagged duplicate stop after mana.
    /// Each spawn adds half its score at a level chosen by player level: 7 and up uses the third, 5
    /// and 6 the second, lower the first. Buff stats are weighted, multiplied by 80 and divided by
    /// playerLevel, so playerLevel must be nonzero when buffs exist. Each disableItems point adds
    /// 125.
    /// </summary>
    public int GetBoostScoreFlat(Boost boost, int playerLevel, bool isDuplicate)
    {
        int flatBoost = 0;

        if(boost.mana > 0)
        {
            // Mana 50 of max 100 on a card with magic 40 and no magic boost gives 0.5 × 40 × 1 ×
            // 10 = 200.
            flatBoost += (int)(((float)boost.mana / data.maxMana) * data.magic[level-1] * (1f + (boost.magic / 100f)) * 10f);
        }

        if(isDuplicate)
        {
            return flatBoost;
        }

        if(boost.spawns.Count > 0)
        {
            for(int i=0;i < boost.spawns.Count;++i)
            {
                int score = playerLevel >= 7 ? boost.spawns[i].score[2] : playerLevel >= 5 ? boost.spawns[i].score[1] : boost.spawns[i].score[0];
                flatBoost += score / 2;
            }
        }

        if(boost.buffs.Count > 0)
        {
            int buffScore = 0;
            for(int i=0;i<boost.buffs.Count;++i)
            {
                buffScore += boost.buffs[i].healthRegeneration * 2;
                buffScore += boost.buffs[i].damage * 2;
                buffScore += boost.buffs[i].magic;
            }
            flatBoost += (buffScore * 80) / playerLevel;
        }

        if(boost.disableItems > 0)
        {
            flatBoost += 125 * boost.disableItems;
        }

        return flatBoost;
    }
}
