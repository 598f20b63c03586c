/*
 * A spell asset that adds the caster's magic, reduced by the first enemy's shield, to that enemy's
 * poison counter instead of dealing damage now. A test player scores six times that amount; 30
 * poison scores 180.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Poison")]
public class SpellPoison : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        damage = Mathf.Max(5, (damage * (100 - enemies[0].GetShield(allies[0].boost.shieldPierce)) / 100));

        if (testPlayer == null)
        {
            if (animate)
            {
                enemies[0].animator.ShowPoisonEffect();
            }

            if (!BlockSpellShield(enemies[0], animate))
            {
                // Poison stacks: the amount is added to the existing counter, so repeated casts
                // grow it.
                enemies[0].poison += damage;
            }
        }
        else
        {
            testPlayer.testScore += Mathf.RoundToInt(damage * 6f);
        }
    }
}
