/*
 * A spell asset that heals every ally, the caster included, by the caster's magic. A test player
 * instead scores the amount once, times 1.8; magic 40 scores 72.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Spell/Heal")]
public class SpellHeal : SpellBase
{
    public override void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null)
    {
        int amount = allies[0].GetMagic();

        for (int i = 0; i < allies.Count; i++)
        {
            if (testPlayer == null)
            {
                allies[i].HealDamage(amount, animate);
            }
        }

        if (testPlayer != null)
        {
            testPlayer.testScore += Mathf.RoundToInt(amount * 1.8f);
        }
    }
}
