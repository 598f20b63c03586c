/*
 * A card definition asset: cost, name, icon, team and school, attack and mana settings, and stat
 * arrays with one entry per level, where index 0 is level 1 and score is what the AI rates.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu()]
public class CardData : ScriptableObject
{
    public int                cost;
    public string             cardName;
    public Sprite             icon;
    public Team               team = Team.NONE;
    public School             school = School.NONE;

    public float              atkSpeed = 0.75f;
    public int                maxMana = 100;
    public int                startMana;
    public SpellBase          spell;

    public int[]              health = new int[3];
    public int[]              damage = new int[3];
    public int[]              magic = new int[3];
    public int[]              defense = new int[3];
    public int[]              shield = new int[3];

    public int[]              score = new int[3];
}
