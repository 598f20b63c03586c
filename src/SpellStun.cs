/*
 * A spell asset that stuns the first enemy for 1 and deals the caster's magic, reduced by shield
 * and floored at 5, unless a spell shield absorbs the cast. In test mode the damage is added to
 * the test player's score.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Stun")]
public class SpellStun : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        damage = Mathf.Max(5, damage * (100 - enemies[0].GetShield(allies[0].boost.shieldPierce)) / 100);

        if (testPlayer == null)
        {
            if (!BlockSpellShield(enemies[0], animate))
            {
                // Stun and damage land together only when the shield check passes. The effect is
                // sent after them, so a blocked cast shows nothing.
                enemies[0].SetStun(1, animate);
                enemies[0].TakeDamage(damage, animate);

                if (animate)
                {
                    allies[0].animator.SendStunEffect(enemies[0].animator.characterPanel.position);
                }
            }
        }
        else
        {
            testPlayer.testScore += damage;
            enemies[0].SetStun(1, animate);
        }
    }
}
