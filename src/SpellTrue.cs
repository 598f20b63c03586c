/*
 * A spell asset that deals the caster's raw magic to the first enemy, ignoring shields, unless a
 * spell shield absorbs it. In test mode the amount is added to the test player's score.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/True")]
public class SpellTrue : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int damage = allies[0].GetMagic();
        // Only the floor of 5 applies here; there is no shield reduction. Magic 3 becomes 5.
        damage = Mathf.Max(5, damage);

        if (testPlayer == null)
        {
            if (animate)
            {
                allies[0].animator.SendTrueEffect(enemies[0].animator.characterPanel.position);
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
