/*
 * Base class for spell assets. Each subclass implements UseSpell against an ally and an enemy
 * list, where allies[0] is the caster whose magic and boosts drive the spell. BlockSpellShield is
 * the shared check that lets a spell shield absorb one spell.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SpellBase : ScriptableObject
{
    public Sprite icon;
    [TextArea(1,2)]
    public string description;
    /// <summary>
    /// Time value in seconds, 0.4 by default, kept on each spell asset.
    /// </summary>
    public float duration = 0.4f;

    public abstract void UseSpell(List<Fighter> allies, List<Fighter> enemies, bool animate, Player testPlayer = null);

    /// <summary>
    /// Returns true and clears the defender's shield flag in the same call, so one spell shield
    /// stops exactly one hit. When the shield is up and animate is true, its visual is also
    /// switched off. With no shield up it returns false and changes nothing.
    /// </summary>
    protected bool BlockSpellShield(Fighter defender, bool animate)
    {
        if (defender.boost.spellShield)
        {
            defender.boost.spellShield = false;

            if (animate)
            {
                defender.animator.spellShield.SetActive(false);
            }

            return true;
        }

        return false;
    }
}
