/*
 * A spell asset that hits every enemy with the caster's magic, reduced by that enemy's shield.
 * Each hit that no spell shield blocks also sets heal reduction on the target and plays the bleed
 * effect. When a test player is given, the spell only adds to that player's score and leaves the
 * fighters unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Bleed")]
public class SpellBleed : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        int test = 0;

        for (int i = 0; i < enemies.Count; i++)
        {
            // Integer math with a floor of 5. For example, magic 40 against shield 25 gives 40 *
            // 75 / 100 = 30, and a shield of 100 or more gives 5.
            int currentDamage = Mathf.Max(5, (damage * (100 - enemies[i].GetShield(allies[0].boost.shieldPierce)) / 100));
            test += currentDamage;

            if (testPlayer == null)
            {
                if (!BlockSpellShield(enemies[i], animate))
                {
                    // Heal reduction is set before the damage is dealt, and only on targets whose
                    // spell shield did not absorb the hit.
                    enemies[i].healReduction = true;
                    enemies[i].TakeDamage(currentDamage, animate);

                    if (animate)
                    {
                        enemies[i].animator.ShowBleedEffect();
                    }
                }
            }
            else
            {
                testPlayer.testScore += Mathf.RoundToInt(test * 2f);
            }
        }
    }
}
