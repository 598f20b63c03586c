/*
 * A spell asset that empties the caster's mana and marks it as powered up. Outside test mode it
 * also heals the caster by its own magic and adds the configured powerUp boost to it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Vigor")]
public class SpellVigor : SpellBase
{
    /// <summary>
    /// Boost given to the caster on cast, passed to AddBoost with two zero arguments.
    /// </summary>
    public Boost powerUp;

    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int amount = allies[0].GetMagic();

        allies[0].mana = 0;
        allies[0].poweredUp = true;

        if (testPlayer == null)
        {
            allies[0].HealDamage(amount, animate);
            allies[0].AddBoost(powerUp, 0, 0, animate);
        }
    }
}
