/*
 * Editor-created asset for one item: its sprites and name, an isBuff flag, flat and percent stat
 * boosts, and another ItemData held as deathBoost.
 */
using UnityEngine;

[CreateAssetMenu]
public class ItemData : ScriptableObject
{
    public Sprite icon;
    public string itemName;
    public Sprite fighterSprite;

    public bool isBuff;

    [Header("Flat Boosts")]
    public int health;
    public int mana;
    public int healthRegeneration;
    public int manaGeneration;
    public int damage;
    public int defense;
    public int shield;

    [Header("Percent Boosts")]
    public int atkSpeed;
    public int magic;

    [Header("Data Boosts")]
    public ItemData deathBoost;
}
