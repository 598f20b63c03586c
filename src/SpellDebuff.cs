/*
 * A spell asset that hits the first enemy with the caster's magic, reduced by shield. It plays the
 * debuff effect, then deals the damage unless a spell shield absorbs it. A test player only gains
 * the damage as score.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Debuff")]
public class SpellDebuff : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        // Integer division truncates before the floor of 5 applies. For example, magic 7 against
        // shield 10 gives 63 / 100 = 0, so the hit becomes 5.
        damage = Mathf.Max(5, (damage * (100 - enemies[0].GetShield(allies[0].boost.shieldPierce)) / 100));

        if (testPlayer == null)
        {
            if (animate)
            {
                // The effect is shown before the shield check, so a blocked cast still plays the
                // visual.
                enemies[0].animator.ShowDebuffEffect();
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
