/*
 * Holds the fighters in a combat turn order based on initiative, where a lower value acts sooner.
 * NextFighter takes the first fighter, moves time forward by its initiative, and reschedules it
 * from its attack speed. HasLeftWon and HasRightWon report when no living fighter is left on the
 * other side.
 */
using System.Collections.Generic;
using UnityEngine;

public class Timeline : MonoBehaviour
{
    public List<Fighter> fighters = new List<Fighter>();

    public void Reset()
    {
        fighters.Clear();
    }

    public void AddFighter(Fighter fighter, float initiative = -1)
    {
        // Only one fighter is kept per fight position; adding a fighter to a taken position
        // replaces the fighter there.
        fighters.RemoveAll(x => x.fightPosition == fighter.fightPosition);

        // -1 is the value that requests a random start between 0 and 0.3, which staggers fighters
        // that join together.
        fighter.initiative = initiative != -1 ? initiative : Random.Range(0f,0.3f);
        fighters.Add(fighter);
        fighters.Sort(InitiativeSort);
    }

    public Fighter NextFighter()
    {
        var fighter = fighters[0];
        var subtractAmount = fighter.initiative;

        // Every initiative is lowered by the first fighter's value, so that fighter reaches 0 and
        // the others keep their gaps.
        for (int i = 0; i < fighters.Count; i++)
        {
            fighters[i].initiative -= subtractAmount;
        }

        // Dead fighters are removed when their turn comes up, and the search repeats on the next
        // one.
        if (!fighter.IsAlive())
        {
            fighters.RemoveAt(0);
            return NextFighter();
        }

        // doubleAtk is a percent chance; with an initiative of 0, the same fighter is due again at
        // once.
        if (Random.Range(0, 100) < fighter.boost.doubleAtk)
        {
            fighter.initiative = 0;
        }
        else
        {
            // The delay is the inverse of the attack speed, raised by the percent boost. For
            // example, speed 2 with a boost of 50 gives 1 / (2 * 1.5) = 0.33.
            fighter.initiative = 1f / (fighter.cardData.data.atkSpeed * (1f + fighter.boost.atkSpeed * 0.01f));
        }

        fighters.Sort(InitiativeSort);

        return fighter;
    }

    /// <summary>
    /// Returns true when no living fighter holds a right position; an empty list also counts as a
    /// win.
    /// </summary>
    public bool HasLeftWon()
    {
        for (int i = 0; i < fighters.Count; i++)
        {
            if (fighters[i].IsAlive())
            {
                if (fighters[i].fightPosition == Fighter.FightPosition.RIGHT_BOT || 
                    fighters[i].fightPosition == Fighter.FightPosition.RIGHT_TOP)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool HasRightWon()
    {
        for (int i = 0; i < fighters.Count; i++)
        {
            if (fighters[i].IsAlive())
            {
                if (fighters[i].fightPosition == Fighter.FightPosition.LEFT_BOT ||
                    fighters[i].fightPosition == Fighter.FightPosition.LEFT_TOP)
                {
                    return false;
                }
            }
        }

        return true;
    }

    int InitiativeSort(Fighter x, Fighter y)
    {
        // CompareTo gives -1, 0 or 1 without the truncation a direct float-to-int cast would cause.
        return x.initiative.CompareTo(y.initiative);
    }
}
