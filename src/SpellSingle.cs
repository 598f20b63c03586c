/*
 * A spell asset that sends a single bolt from the caster to the first enemy. The bolt deals the
 * caster's magic, reduced by shield and floored at 5, unless a spell shield absorbs it. A test
 * player only gains the damage as score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Single")]
public class SpellSingle : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        damage = Mathf.Max(5, damage * (100 - enemies[0].GetShield(allies[0].boost.shieldPierce)) / 100);

        if (testPlayer == null)
        {
            if (animate)
            {
                // The bolt flies toward the target's panel position and is sent before the shield
                // check, so it also plays when the hit is blocked.
                allies[0].animator.SendSingleEffect(enemies[0].animator.characterPanel.position);
            }

            if (!BlockSpellShield(enemies[0], animate))
            {
                enemies[0].TakeDamage(damage, animate);
            }
        }
        else
        {
            testPlayer.testScore += damage;
        }
    }
}
