/*
 * A spell asset that hits every enemy with the caster's magic, reduced by each enemy's own shield,
 * so one cast can deal different amounts per target. Each hit not stopped by a spell shield shows
 * the multi effect. A test player only gains score.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Multi")]
public class SpellMulti : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        int test = 0;

        for (int i = 0; i < enemies.Count; i++)
        {
            int currentDamage = Mathf.Max(5, (damage * (100 - enemies[i].GetShield(allies[0].boost.shieldPierce)) / 100));
            test += currentDamage;

            if (testPlayer == null)
            {
                // Each enemy's spell shield is checked and consumed on its own, so one shielded
                // enemy does not protect the others.
                if (!BlockSpellShield(enemies[i], animate))
                {
                    enemies[i].TakeDamage(currentDamage, animate);

                    if (animate)
                    {
                        enemies[i].animator.ShowMultiEffect();
                    }
                }
            }
            else
            {
                testPlayer.testScore += Mathf.RoundToInt(test * 1.8f);
            }
        }
    }
}
