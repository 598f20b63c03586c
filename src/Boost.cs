/*
 * Stat modifiers for a card: flat amounts, percent amounts, cards to spawn, buffs applied once and
 * a global multiplier, all editable in the inspector. AddBoost merges another boost into this one,
 * AddItem folds in an item's stats, and MultiplyBoost scales the numeric fields.
 * Card.GetBoostScoreMultiplier and GetBoostScoreFlat read the result to rate how much a card
 * gains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Boost
{
    [Header("Flat boosts")]
    public int health;
    public int mana;
    public int healthRegeneration;
    public int manaGeneration;
    public int damage;
    public int manaBurnAmount;
    public int thorns;

    [Header("Percent boosts")]
    public int healthPercent;
    public int atkSpeed;
    public int magic;
    public int defense;
    public int shield;
    public int doubleAtk;
    public int crit;
    public int armorPierce;
    public int shieldPierce;
    public int manaBurnChance;
    public int dodge;
    public int stun;
    public int splash;
    public int disableItems;

    [Header("Spawn")]
    public List<CardData> spawns = new List<CardData>();
    [Header("Once")]
    public bool spellShield;
    public List<ItemData> buffs = new List<ItemData>();
    public List<ItemData> deathBuffs = new List<ItemData>();
    [HideInInspector]
    public float globalMultiplier = 1f;

    /// <summary>
    /// Numbers are summed and spellShield is ORed. The lists are appended, so repeated entries
    /// stay. globalMultiplier keeps the larger of the two values instead of multiplying them.
    /// </summary>
    public void AddBoost(Boost other)
    {
        health               += other.health;
        mana                 += other.mana;
        healthRegeneration   += other.healthRegeneration;
        manaGeneration       += other.manaGeneration;
        damage               += other.damage;
        manaBurnAmount       += other.manaBurnAmount;
        thorns               += other.thorns;

        healthPercent        += other.healthPercent;
        atkSpeed             += other.atkSpeed;
        magic                += other.magic;
        defense              += other.defense;
        shield               += other.shield;
        doubleAtk            += other.doubleAtk;
        crit                 += other.crit;
        armorPierce          += other.armorPierce;
        shieldPierce         += other.shieldPierce;
        manaBurnChance       += other.manaBurnChance;
        dodge                += other.dodge;
        stun                 += other.stun;
        splash                 += other.splash;
        disableItems         += other.disableItems;

        spellShield          |= other.spellShield;
        

        for(int i=0;i<other.spawns.Count;++i)
        {
            spawns.Add(other.spawns[i]);
        }

        for(int i=0;i<other.buffs.Count;++i)
        {
            buffs.Add(other.buffs[i]);
        }

        for(int i=0;i<other.deathBuffs.Count;++i)
        {
            deathBuffs.Add(other.deathBuffs[i]);
        }

        globalMultiplier = Mathf.Max(globalMultiplier, other.globalMultiplier);
    }

    /// <summary>
    /// Only disableItems is taken from the other boost.
    /// </summary>
    public void AddGlobalPartOnly(Boost other)
    {
        disableItems         += other.disableItems;
    }

    /// <summary>
    /// Each int field is scaled and rounded to the nearest int, with .5 going to the even
    /// neighbour: 15 × 1.5 = 22.5 gives 22. The lists, spellShield and globalMultiplier are left
    /// unchanged.
    /// </summary>
    public void MultiplyBoost(float multiply)
    {
        health               = Mathf.RoundToInt(health * multiply);
        mana                 = Mathf.RoundToInt(mana * multiply);
        healthRegeneration   = Mathf.RoundToInt(healthRegeneration * multiply);
        manaGeneration       = Mathf.RoundToInt(manaGeneration * multiply);
        damage               = Mathf.RoundToInt(damage * multiply);
        manaBurnAmount       = Mathf.RoundToInt(manaBurnAmount * multiply);
        thorns               = Mathf.RoundToInt(thorns * multiply);

        healthPercent        = Mathf.RoundToInt(healthPercent * multiply);
        atkSpeed             = Mathf.RoundToInt(atkSpeed * multiply);
        magic                = Mathf.RoundToInt(magic * multiply);
        defense              = Mathf.RoundToInt(defense * multiply);
        shield               = Mathf.RoundToInt(shield * multiply);
        doubleAtk            = Mathf.RoundToInt(doubleAtk * multiply);
        crit                 = Mathf.RoundToInt(crit * multiply);
        armorPierce          = Mathf.RoundToInt(armorPierce * multiply);
        shieldPierce         = Mathf.RoundToInt(shieldPierce * multiply);
        manaBurnChance       = Mathf.RoundToInt(manaBurnChance * multiply);
        dodge                = Mathf.RoundToInt(dodge * multiply);
        stun                 = Mathf.RoundToInt(stun * multiply);
        splash               = Mathf.RoundToInt(splash * multiply);
        disableItems         = Mathf.RoundToInt(disableItems * multiply);
    }

    /// <summary>
    /// Takes only health, mana, both regeneration rates, damage, attack speed, magic, defense and
    /// shield from the item. The item's death boost is appended to deathBuffs when it has one.
    /// </summary>
    public void AddItem(ItemData item)
    {
        health               += item.health;
        mana                 += item.mana;
        healthRegeneration   += item.healthRegeneration;
        manaGeneration       += item.manaGeneration;
        damage               += item.damage;

        atkSpeed             += item.atkSpeed;
        magic                += item.magic;
        defense              += item.defense;
        shield               += item.shield;
        if(item.deathBoost != null)
        {
            deathBuffs.Add(item.deathBoost);
        }
    }
}
